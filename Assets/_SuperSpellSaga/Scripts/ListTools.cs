using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts
{
    /// <summary>
    /// List helpers shared by services and debug tools.
    /// </summary>
    public static class ListTools
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) with the engine's random generator, so every
        /// order is equally likely.
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
