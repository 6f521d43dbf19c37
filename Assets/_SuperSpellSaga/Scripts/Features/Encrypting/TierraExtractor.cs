/*
 * Derives a divider from the user profile's ad-chest timer, area, stage and stage points mixed
 * with bit operations, and maps it onto one of nine fixed values.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets.GameToolBox.GameUtilities.Encrypting.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Encrypting
{
    public class TierraExtractor : IHashExtractor
    {
        private readonly User profile;

        public TierraExtractor(User profile)
        {
            this.profile = profile;
        }
        public int Extract()
        {
            int a = profile.NextAdChestTimeLeft.Value & 257;
            int b = profile.AreaDefinitionId.Value ^ 4113;
            // Operator precedence: + binds tighter than |, so this is (stage id + stage points) |
            // 256.
            int c = profile.StageDefinitionId.Value + profile.StagePoints | 256;
            int d = profile.StagePoints & (profile.NextAdChestTimeLeft.Value & 4353);
            int num = a + b * 2 - c * d;

            int[] values = {7, 9, 13, 17, 23, 27, 33, 37, 41};
            // C# % keeps the sign of num, so Math.Abs keeps the index in 0 to 8 when num is
            // negative.
            int index = Math.Abs(num % values.Length);
            return values[index];
        }
    }
}
