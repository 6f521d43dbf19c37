/*
 * Cards compare equal when their Ids match, whatever ACard subclass they are, and hash by Id so
 * sets and dictionaries agree.
 */
using UtilityTester.CardDeckSystem.api;

namespace UtilityTester.CardDeckSystem.Cards {
    public abstract class ACard : ICard {
        public long Id { get; private set; }

        protected ACard(int id) {
            Id = id;
        }

        public override bool Equals(object obj) {
            var castedObj = obj as ACard;
            return castedObj != null && castedObj.Id == Id;
        }

        public override int GetHashCode() {
            return Id.GetHashCode();
        }
    }
}
