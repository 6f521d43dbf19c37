/*
 * Unity sorting layer names; each must match a layer set in the project settings, which also fix
 * draw order, not the order here.
 */
namespace Assets._SuperSpellSaga.Scripts.Constants
{
    public static class SortingLayers
    {
        public const string Grid = "Grid";
        public const string GridEntry = "GridEntry";
        public const string ActiveGridEntry = "ActiveGridEntry";
        public const string PlayerInfo = "PlayerInfo";
        public const string VFX = "VFX";
        public const string UI = "UI";
        public const string MovingGridEntry = "MovingGridEntry";
        public const string Tutorial = "Tutorial";
    }
}
