/*
 * Identifies one sound by an integer id and carries its category and a volume that code in the
 * same assembly may change.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem
{
    public class AudioPlayerHandle
    {
        private readonly int id;

        public EAudioCategory Category { get; private set; }
        public float Volume { get; internal set; }

        public AudioPlayerHandle(int id, EAudioCategory category, float volume)
        {
            this.id = id;
            this.Category = category;
            this.Volume = volume;
        }

        /// <summary>
        /// Equality and hash both use the id alone, so handles with equal ids match as dictionary
        /// keys even when category or volume differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            AudioPlayerHandle handle = obj as AudioPlayerHandle;
            if (handle == null)
                return false;
            return this.id == handle.id;
        }

        public override int GetHashCode()
        {
            return this.id;
        }
    }
}
