/*
 * Holds the cheat category paths as string constants. Each child path is its parent constant plus
 * "/Name", so "Heroes/Active Hero" sits under "Heroes".
 */
namespace Assets._SuperSpellSaga.Scripts.Cheats {
    public class CheatCategories {
        public const string Root = "";
        
        public const string Heroes = "Heroes";
        /// <summary>
        /// This is built from Heroes at compile time, so renaming a parent constant's value renames
        /// every child path built from it.
        /// </summary>
        public const string ActiveHero = Heroes + "/Active Hero";
        public const string HeroUnlock = Heroes + "/Unlock";
        public const string HeroSkins = Heroes + "/Skins";
        
        public const string Progression = "Progression";
        public const string AreaWorld = Progression + "/Area World";
        
        public const string Economy = "Economy";
        public const string Currencies = Economy + "/Currencies";
        public const string Rewards = Economy + "/Rewards";
        
        public const string Misc = "Misc";
        public const string Dialogs = Misc + "/Dialogs";
        
        public const string Debug = "Debug";
        public const string Performance = Debug + "/Performance";
    }
}
