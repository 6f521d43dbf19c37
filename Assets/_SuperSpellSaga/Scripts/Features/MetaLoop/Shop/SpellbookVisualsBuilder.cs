/*
 * Builds spellbook widgets from a table of asset paths kept per spellbook type. Build picks the
 * entry for the type, instantiates its widget under the given anchor and sets an insignia on it.
 * The insignia comes from the mana, then from the hero's details, then from the entry's default
 * path.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    [CreateAssetMenu(fileName = "SpellbookVisuals", menuName = "SuperSpellSaga/Shop/Spellbook Builder")]
    public class SpellbookVisualsBuilder : ScriptableObject
    {
        [SerializeField] private Entry spellbookFree;
        [SerializeField] private Entry spellbookSmall;
        [SerializeField] private Entry spellbookMagical;
        [SerializeField] private Entry spellbookGiant;
        [SerializeField] private Entry spellbookSpecial;

        public SpellbookWidget Build(ESpellbookType type, CharacterDefinition hero, ManaDefinition mana, Transform anchor)
        {
            var entry = GetEntry(type);
            // A type with no matching case returns null, and nothing is instantiated.
            if (entry != null)
            {
                var instance = Instantiate(Load<SpellbookWidget>(entry.Spellbook), anchor);
                // Each ?? moves on only when the value before it is null, so a mana whose insignia
                // is null still falls through to the hero.
                var insignia = mana?.Insignia ?? hero?.Details.SpellbookInsignia ?? Load<Transform>(entry.DefaultInsignia);
                instance.SetInsignia(insignia);
                return instance;
            }

            return null;
        }
        
        private T Load<T>(string path) where T : UnityEngine.Object
        {
            // An empty path gives null without calling the loading service, so an unset default
            // insignia just yields null.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return GlobalContext.GetService<AssetLoadingService>().LoadAsset<T>(path);
        }

        Entry GetEntry(ESpellbookType type)
        {
            switch (type)
            {
                case ESpellbookType.Free: return spellbookFree;
                case ESpellbookType.Small: return spellbookSmall;
                case ESpellbookType.Magical: return spellbookMagical;
                case ESpellbookType.Giant: return spellbookGiant;
                case ESpellbookType.Special: return spellbookSpecial;
            }

            return null;
        }

        [System.Serializable]
        private class Entry
        {
            /// <summary>
            /// These paths are resolved through the asset loading service by Load.
            /// </summary>
            [AssetPath(typeof(SpellbookWidget))] public string Spellbook;
            [AssetPath(typeof(Transform), true)] public string DefaultInsignia;
        }
    }
}
