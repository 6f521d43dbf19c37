/*
 * Builds a clan's icon from up to three stacked prefab layers looked up in the clan icon database:
 * an emblem tinted with a gradient, a gem, and an icon. SetIcon stores the icon and rebuilds each
 * layer, or empties all three containers when given null. The gem is built before the icon because
 * the icon is parented under the gem layer's ChildPivot when one exists.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Icons;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Extensions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanIconWidget : AWidget
    {
        [SerializeField] private RectTransform emblemContainer;
        [SerializeField] private RectTransform gemContainer;
        [SerializeField] private RectTransform iconContainer;

        public ClanIcon CurrentIcon { get; private set; }
        
        public void SetIcon(ClanIcon icon)
        {
            CurrentIcon = icon;
            if (icon != null)
            {
                var clanIconDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.ClanIconDatabase;
                SetLayer(emblemContainer, clanIconDatabase.GetEmblem(icon.EmblemId), gradient: clanIconDatabase.GetGradient(icon.GradientId));
                var gemLayer = SetLayer(gemContainer, clanIconDatabase.GetGem(icon.GemId));
                SetLayer(iconContainer, clanIconDatabase.GetIcon(icon.IconId), gemLayer);
            }
            else
                ClearIcon();
        }

        public void ClearIcon()
        {
            emblemContainer.DestroyChildren();
            gemContainer.DestroyChildren();
            iconContainer.DestroyChildren();
        }

        /// <summary>
        /// Destroys whatever the container already holds, then loads the layer prefab through
        /// AssetLoadingService, instantiates it and returns it. When the definition is null, it
        /// returns null and leaves the container empty.
        /// </summary>
        private IconLayer SetLayer(RectTransform container, IconLayerDefinition layerDefinition, IconLayer parentLayer = null, ColorGradientDefinition gradient = null)
        {
            container.DestroyChildren();
            if (layerDefinition != null)
            {
                var parentTransform = container.transform;
                // When the parent layer offers a ChildPivot, the new layer is placed there instead
                // of in its own container, so it follows the parent layer's placement.
                if (parentLayer != null && parentLayer.ChildPivot != null)
                    parentTransform = parentLayer.ChildPivot;
                
                var layer = Instantiate(GlobalContext.GetService<AssetLoadingService>().LoadAsset<IconLayer>(layerDefinition.Prefab), parentTransform, false);
                if (gradient != null)
                    layer.SetGradient(gradient.StartColor, gradient.EndColor);
                
                var rectTransform = layer.rectTransform();
                // Anchors stretched from 0 to 1, with zero anchored position and zero size delta,
                // make the layer fill its parent exactly.
                rectTransform.anchorMin = new Vector2(0, 0);
                rectTransform.anchorMax = new Vector2(1, 1);
                rectTransform.pivot = new Vector2(0.5f, 0.5f);
                rectTransform.anchoredPosition = Vector2.zero;
                rectTransform.sizeDelta = Vector2.zero;
                
                return layer;
            }
            
            return null;
        }
    }
}
