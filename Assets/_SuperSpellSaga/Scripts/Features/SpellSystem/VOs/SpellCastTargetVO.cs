namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    /// <summary>
    /// A player hit by a cast, with the power the cast has against that player.
    /// </summary>
    public class SpellCastTargetVO
    {
        public SpellCastVO CastData { get; private set; }
        public SuperSpellPlayer Player { get; private set; }

        /// <summary>
        /// Starts at the cast's power; effects may change it for this target alone.
        /// </summary>
        public int Power { get; set; }

        public SpellCastTargetVO(SpellCastVO castData, SuperSpellPlayer player)
        {
            CastData = castData;
            Player = player;
            Power = castData.CastPower != null ? castData.CastPower.Power : 0;
        }
    }
}
