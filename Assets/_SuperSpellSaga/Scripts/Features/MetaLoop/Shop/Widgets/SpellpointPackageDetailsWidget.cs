/*
 * Shows the details of a spellpoint shop package: the spell card, the package's description text,
 * the owning hero's UI model, and an unlock marker while the spell is still locked for that hero.
 * SetPackage stores the package context and finds the hero in the local user's HeroStorage by the
 * context character's id. The info button later repeats that lookup to open SpellDetailsDialog for
 * the same spell.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    public class SpellpointPackageDetailsWidget : AWidget
    {
        [SerializeField]
        private SpellCardVisualizer spellCardVisualizer;
        [SerializeField]
        private HeroAnchor heroAnchor;
        [SerializeField]
        private BaseButton infoButton;
        [SerializeField]
        private LocalizedTextComponent amountTxt;
        [SerializeField]
        private GameObject unlockVisuals;


        /// <summary>
        /// Null until SetPackage runs, so info clicks before then do nothing.
        /// </summary>
        private SpellpointShopPackageContext context;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            infoButton.AddListener(OnInfoButtonClicked);
        }

        private void OnInfoButtonClicked()
        {
            if (context != null)
            {
                var user = GlobalContext.GetModel<IGameState>().User;
                // Reads the spell from the user's own hero rather than from the context, so the
                // dialog gets that hero's entry for the spell.
                var hero = user.HeroStorage.GetHero((int)context.Character.Id);
                var spellVO = hero.SpellTree.GetSpell(context.Spell);

                var dialogContext = SpellDetailsDialogContext.CreateFromSpellVo(spellVO, false);
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(dialogContext);
            }
        }

        public void SetPackage(IShopPackage package, SpellpointShopPackageContext context)
        {
            this.context = context;
            spellCardVisualizer.SetSpell(context.Spell);
            spellCardVisualizer.gameObject.SetActive(true);

            amountTxt.SetText(package.Description.Description.Create());

            var hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int)context.Character.Id);
            // unlockVisuals is shown only while the hero's entry for the spell reports IsLocked.
            bool locked = hero.SpellTree.GetSpell(context.Spell).IsLocked();
            unlockVisuals.SetActive(locked);

            // The hero model comes from PrefabPool, keyed by the active skin's UI prefab, and is
            // shown without animation.
            var spineCharacter = PrefabPool.Get<UISpineCharacter>(hero.ActiveSkin.LoadUiPrefab());
            spineCharacter.SetAnimated(false);
            heroAnchor.SetHero(spineCharacter);
        }
    }
}
