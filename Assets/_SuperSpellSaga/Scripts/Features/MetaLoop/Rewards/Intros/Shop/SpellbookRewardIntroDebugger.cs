/*
 * Editor tool for previewing a spellbook intro. Show builds a free shop package around a spellbook
 * context taken from the inspector fields, then instantiates the chosen intro under this object
 * and runs it through Initialize, Setup and PlayIntro. Hide asks the current intro to hide and
 * forgets it.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Packages.Syrarel.Runtime.Attributes;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop
{
    public class SpellbookRewardIntroDebugger : MonoBehaviour
    {
        public string spellbookName;
        public ESpellbookType spellbook;
        public CharacterDefinition hero;
        public ManaDefinition mana;
        public RewardIntro CustomIntro;

        [ExposeToEditor]
        public void Show()
        {
            // Children are cleared first so repeated previews do not stack up.
            this.transform.DestroyChildren();
            var context = ScriptableObject.CreateInstance<SpellbookShopPackageContext>();
            context.Type = this.spellbook;
            context.Hero = this.hero;
            context.Mana = this.mana;
            // The package uses the inspector name as both its name and its description, so every
            // label that reads either one shows the same text.
            var setup = new ShopPackageRewardIntroSetup (
                new ShopPackage (
                    new SimpleTypeContext ("dummy", EShopPackageType.Package),
                    ShopPackageCost.Free,
                    new ShopPackageDescription.Builder ()
                        .WithName (LocalizedTextDefinition.Fixed (this.spellbookName))
                        .WithDescription (LocalizedTextDefinition.Fixed (this.spellbookName))
                        .Build (),
                    context,
                    new ShopPackageState ()), 
                this.CustomIntro
                );
            
            this.intro = Instantiate (setup.CustomIntro, transform, false);
            this.intro.Initialize();
            this.intro.Setup(setup);

            this.intro.PlayIntro(OnIntroFinished);
        }
        [ExposeToEditor]
        public void Hide()
        {
            if (this.intro != null)
            {
                this.intro.Hide();
                // The reference is dropped right after Hide, so a second Hide does nothing; the
                // instance itself stays until the next Show clears the children.
                this.intro = null;
            }
        }

        void OnIntroFinished()
        {
            Debug.Log("Intro finished");
        }

        private RewardIntro intro;
    }
}
