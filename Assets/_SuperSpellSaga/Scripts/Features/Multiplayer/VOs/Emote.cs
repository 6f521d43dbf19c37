/*
 * Holds one emote definition together with the player's unlock state and the loadout slot it sits
 * in, where slot -1 means the emote is not equipped.
 */
using _SuperSpellSaga.Scripts.Emotes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class Emote
    {
        public readonly EmoteDefinition Definition;

        /// <summary>
        /// The definition's Id is cast to int so that it can be compared with the integer ids that
        /// EmoteStorage receives.
        /// </summary>
        public int Id => (int) Definition.Id;

        public int Slot { get; private set; }

        public bool IsSelected => Slot > -1;

        public bool IsUnlocked { get; private set; }

        public Emote(EmoteDefinition definition)
        {
            Definition = definition;
            IsUnlocked = false;
            Slot = -1;
        }

        /// <summary>
        /// Replaces both values at once; passing -1 as the slot clears the selection.
        /// </summary>
        public void Update(bool isUnlocked, int slot)
        {
            IsUnlocked = isUnlocked;
            SetSlot(slot);
        }

        public void SetSlot(int slot)
        {
            Slot = slot;
        }
    }
}
