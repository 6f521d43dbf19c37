/*
 * Pushes a material onto the hero view of a HeroAnchor and, when configured, writes an animatable
 * float field into one shader property of it. Start checks the property and copies the material.
 * After that, each time the animation system applies properties to this behaviour, the current
 * value is written and the material is reassigned. Nothing happens while the anchor is missing or
 * holds no hero.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Components;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Components
{
    /// <summary>
    /// A component which can be animated by Unity, the DOTween or the doriTween animation engine.
    /// It is connected with the HeroView and can set material parameters.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class AnimateableUICharacter : UIBehaviour
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AnimateableUICharacter));
        
        [SerializeField]
        private HeroAnchor heroAnchor;
        [SerializeField]
        private Material material;
        [SerializeField]
        private string materialParameterName;
        /// <summary>
        /// Meant to be keyed by an animation; UpdateMaterial copies its current value into the
        /// material.
        /// </summary>
        [SerializeField]
        private float materialParameterValue;
        private Material materialInstance;
        
        private bool animateMaterial;

        #region UIBehaviour

        protected override void Start()
        {
            base.Start();

            // Animating requires both a material and a property name, and a property the material
            // lacks turns animating off and logs a warning.
            animateMaterial = material != null && !string.IsNullOrEmpty(materialParameterName);
            if (material != null && !material.HasProperty(materialParameterName))
            {
                animateMaterial = false;
                LOGGER.LogWarning("Material '{0}' does not have a parameter called '{1}'!", material.name, materialParameterName);
            }
            
            if (material != null)
            {
                // A copy, so that SetFloat changes only this character's material and not the
                // shared asset.
                materialInstance = new Material(material);
            }
            
            UpdateMaterial();
        }

        /// <summary>
        /// Unity calls this after an animation changes serialized values of this behaviour, so the
        /// new parameter value reaches the material in the same frame.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
            UpdateMaterial();
        }
        
        #endregion

        private void UpdateMaterial()
        {
            if (heroAnchor != null && heroAnchor.HasHero)
            {
                if (animateMaterial)
                {
                    materialInstance.SetFloat(materialParameterName, materialParameterValue);
                }
                
                heroAnchor.HeroView.SetMaterial(materialInstance);
            }
        }
    }
}
