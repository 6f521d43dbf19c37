/*
 * Serializable cost of one spell upgrade in spell points, soft currency and hero XP, with defaults
 * of 3, 100 and 0.
 */
using System;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
   [Serializable]
   public class SpellUpgradeCost
   {
      public int SpellPoints = 3;

      /// <summary>
      /// Keeps values that were saved under the former field name "Coins".
      /// </summary>
      [FormerlySerializedAs("Coins")]
      public int SoftCurrency = 100;

      public int XpForHero = 0;

      /// <summary>
      /// Overwrites all three values in one call.
      /// </summary>
      public void Set(int spellPoints, int softCurrency, int xpForHero)
      {
         SpellPoints = spellPoints;
         SoftCurrency = softCurrency;
         XpForHero = xpForHero;
      }
   }
}
