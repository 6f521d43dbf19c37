namespace UtilityTester.CardDeckSystem.Cards {
    //example card for testing sake
    public class ExampleCard : ACard {
        /// <summary>
        /// Adds nothing to ACard; equality and hashing come from the id passed here.
        /// </summary>
        public ExampleCard(int id) : base(id) {
        }
    }
}
