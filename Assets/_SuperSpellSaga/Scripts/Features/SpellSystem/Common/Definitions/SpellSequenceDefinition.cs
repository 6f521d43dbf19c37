/*
 * Authoring asset for how a spell plays out when cast: an ordered list of effect entries, two cast
 * visualizers and a list of assets to preload. The getters hand out the serialized lists
 * themselves, so a caller that changes them changes the shared asset.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
   [CreateAssetMenu(fileName = "SpellSequenceDefinition", menuName = "SuperSpellSaga/Spells/Spell Sequence")]
   public class SpellSequenceDefinition : ScriptableObject
   {
      [SerializeField]
      private List<SpellEffectEntry> effectEntries;

      /// <summary>
      /// Visualizer that is used alongside nonLocalCastVisuals. The choice between the two is made
      /// outside this class.
      /// </summary>
      [SerializeField]
      private CastEffectVisualizer castVisuals;

      [SerializeField]
      private CastEffectVisualizer nonLocalCastVisuals;

      /// <summary>
      /// Entries to load ahead of the cast so they are ready when the sequence runs.
      /// </summary>
      [SerializeField] 
      private List<PreloadEntry> preloads;

      public List<SpellEffectEntry> EffectEntries
      {
         get { return effectEntries; }
      }

      public List<PreloadEntry> Preloads
      {
         get { return preloads; }
      }

      public CastEffectVisualizer CastVisuals
      {
         get { return castVisuals; }
      }

      public CastEffectVisualizer NonLocalCastVisuals
      {
         get { return nonLocalCastVisuals; }
      }
   }
}
