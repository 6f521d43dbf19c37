/*
 * A list entry for one spell-detail category, with a header, a value text, an icon and an info
 * button. It is configured in one of two ways: a headline plus a value, or only the category name
 * shown as the value with the header hidden. A click anywhere on the entry asks the delegate to
 * show the category tooltip at tooltipAnchor. The info button shows only after non-null details
 * are set, and asks the delegate to show those details. The animator gets a random cycle offset at
 * initialization and an IsUpgradeable flag from SetUpgradeable.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class SpellDetailsEntryWidget : AWidget, UnityEngine.EventSystems.IPointerClickHandler
    {
        /// <summary>
        /// Receives the entry's two click actions, with the world position each popup should attach
        /// to.
        /// </summary>
        public interface IDelegate
        {
            void OnShowDetails(Vector2 position, ASpellDetailsDefinition details);
            void OnShowTooltip(Vector2 position, SpellDetailsCategoryDefinition category);
        }

        /// <summary>
        /// The backing field is marked NonSerialized, so this runtime-only reference is not stored
        /// by Unity serialization.
        /// </summary>
        [field: NonSerialized]
        public IDelegate Delegate { get; set; }
        
        [field: NonSerialized]
        public SpellDetailsCategoryDefinition Category { get; private set; }
        
        [field: NonSerialized]
        public ASpellDetailsDefinition Details { get; private set; }

        [SerializeField] private Transform tooltipAnchor = null;
        [SerializeField] private Animator animator = null;
        [SerializeField, FormerlySerializedAs("categoryIcon")] 
        private Image icon = null;
        [SerializeField, FormerlySerializedAs("categoryNameTxt")]
        private LocalizedTextComponent headerTxt = null;
        [SerializeField] private LocalizedTextComponent valueTxt = null;
        [SerializeField] private BaseButton infoButton = null;
        [SerializeField] private VerticalLayoutGroup layouter = null;
        
        /// <summary>
        /// Top padding of the layout group while the headline is shown; the compact Setup sets it
        /// to 0.
        /// </summary>
        [SerializeField] private int paddingWithHeadline = 44;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.infoButton.AddListener(OnInfoButtonClicked);

            this.SetRandomCycleOffset();
        }

        public void SetIcon(Sprite icon) => this.icon.sprite = icon;

        /// <summary>
        /// Headline variant: the header shows the category name and the top padding makes room for
        /// it. The caller supplies the value text and chooses whether it wraps.
        /// </summary>
        public void Setup(SpellDetailsCategoryDefinition category, ILocalizedText valueText, bool wrapValueText)
        {
            this.Category = category;

            this.headerTxt.gameObject.SetActive(true);
            this.headerTxt.SetText(new LocalizedText(category.CategoryName));
            this.UpdateTopPadding(this.paddingWithHeadline);
            
            this.valueTxt.SetText(valueText);
            this.valueTxt.TextComponent.enableWordWrapping = wrapValueText;
        }
        
        /// <summary>
        /// Compact variant: the header is hidden and the padding removed, and the category name
        /// itself becomes the single-line value text.
        /// </summary>
        public void Setup(SpellDetailsCategoryDefinition category)
        {
            this.Category = category;
            
            this.headerTxt.gameObject.SetActive(false);
            this.UpdateTopPadding(0);
            this.valueTxt.TextComponent.enableWordWrapping = false;
            this.valueTxt.SetText(new LocalizedText(category.CategoryName));
        }

        public void SetDetails(ASpellDetailsDefinition details)
        {
            this.Details = details;
            
            // Passing null hides the info button, so the details popup cannot be requested for
            // this entry.
            this.infoButton.gameObject.SetActive(details != null);
        }

        public void UpdateValueText(ILocalizedText text) => this.valueTxt.SetText(text);

        public void SetUpgradeable(bool isUpgradeable) => this.animator.SetBool("IsUpgradeable", isUpgradeable);
        
        void UnityEngine.EventSystems.IPointerClickHandler.OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Delegate is used without a null check, so it must be assigned before the entry can
            // receive clicks.
            Delegate.OnShowTooltip(tooltipAnchor.position, Category);
        }

        private void OnInfoButtonClicked()
        {
            if (Details != null)
            {
                Delegate.OnShowDetails(this.infoButton.transform.position, Details);
            }
        }

        private void SetRandomCycleOffset()
        {
            // Each entry draws its own value in [0, 1], so entries start their animation cycles at
            // different points.
            this.animator.SetFloat("CycleOffset", UnityEngine.Random.Range(0F, 1F));
        }
        
        private void UpdateTopPadding(int topPadding)
        {
            // Reads the whole padding, changes only top and assigns it back, so left, right and
            // bottom keep their values.
            var paddings = this.layouter.padding;
            paddings.top = topPadding;
            this.layouter.padding = paddings;
        }
    }
}
