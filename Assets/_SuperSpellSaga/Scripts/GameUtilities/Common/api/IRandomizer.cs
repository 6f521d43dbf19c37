using System.Collections.Generic;

namespace GameUtilities.Common.api
{
    /// <summary>
    /// Picks items at random from a set of items, reproducibly for a given seed.
    /// </summary>
    public interface IRandomizer<T>
    {
        int Seed { get; set; }
        int ItemCount { get; }

        T GetRandom();
        T GetRandomAndRemove();
        void AddItems(IEnumerable<T> newItems);
        void AddItem(T item);
        void RemoveItem(T item);
        void Shuffle();
    }
}
