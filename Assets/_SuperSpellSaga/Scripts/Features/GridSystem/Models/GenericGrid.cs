/*
 * Fixed-size two-dimensional grid stored as one flat row-major list of cells. A second list tracks
 * the occupied cells' entries so counts and listing do not scan every cell. ReplaceEntry,
 * RemoveEntry and Clear keep the two lists in step; SwapEntries only moves cells, so the set of
 * entries is unchanged. Out-of-range coordinates map to index -1. Lookups and ReplaceEntry then
 * return default, while methods that index cells directly need valid coordinates.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models
{
    public class GenericGrid<T>
    {
        /// <summary>
        /// Row-major cells: the cell at (x, y) is at index y * width + x. An empty cell holds
        /// default(T).
        /// </summary>
        private readonly List<T> cells;
        /// <summary>
        /// Non-null entries in the order they were placed, used by the count, IsFull, IsEmpty,
        /// HasEntry and GetEntries.
        /// </summary>
        private readonly List<T> entryList;

        private readonly int width;
        private readonly int height;
        private readonly int size;

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }

        public int Size
        {
            get { return size; }
        }

        public bool IsFull
        {
            // Relies on entryList matching the occupied cells, so IsFull only holds while each
            // entry sits in a single cell.
            get { return (GetEntryCount() == size); }
        }

        public bool IsEmpty
        {
            get { return (GetEntryCount() == 0); }
        }

        public GenericGrid(int width, int height)
        {
            this.width = width;
            this.height = height;

            size = this.width * this.height;

            // Every cell is filled with default(T) so that the indexer can write any slot;
            // capacity alone would leave the list empty.
            cells = new List<T>(size);
            entryList = new List<T>(size);
            for (int i = 0; i < size; i++)
            {
                cells.Add(default(T));
            }
        }

        public bool IsValidCoordinate(int x, int y)
        {
            return x >= 0 && x < width && y >= 0 && y < height;
        }

        public bool IsValidCoordinate(Tutorial.GridCoordinates coordinate)
        {
            return IsValidCoordinate(coordinate.X, coordinate.Y);
        }

        public int GetEntryCount()
        {
            return entryList.Count;
        }

        public bool HasEntry(T entry)
        {
            // Linear search using the element type's equality.
            return entryList.Contains(entry);
        }

        public T GetEntry(int x, int y)
        {
            int index = GetEntryIndex(x, y);

            if (IsValidIndex(index))
            {
                return cells[index];
            }

            // Invalid coordinates return default(T) instead of throwing.
            return default(T);
        }

        /// <summary>
        /// Puts entry in the cell and returns the previous one, or default for invalid coordinates,
        /// in which case nothing changes. Passing null empties the cell.
        /// </summary>
        public T ReplaceEntry(Tutorial.GridCoordinates coordinates, T entry)
        {
            int index = GetEntryIndex(coordinates);

            if (IsValidIndex(index))
            {
                T oldEntry = cells[index];

                if (oldEntry != null)
                {
                    // Remove drops the first equal item, keeping entryList in step with the cell
                    // being cleared.
                    entryList.Remove(oldEntry);
                }

                cells[index] = entry;

                if (entry != null)
                {
                    entryList.Add(entry);
                }

                return oldEntry;
            }

            return default(T);
        }

        /// <summary>
        /// Exchanges two cells without touching entryList, since the same entries stay on the grid.
        /// Both coordinates must be valid: index -1 makes the list indexer throw.
        /// </summary>
        public void SwapEntries(Tutorial.GridCoordinates coordsA, Tutorial.GridCoordinates coordsB)
        {
            int indexA = GetEntryIndex(coordsA);
            int indexB = GetEntryIndex(coordsB);

            T entryA = cells[indexA];
            T entryB = cells[indexB];

            cells[indexA] = entryB;
            cells[indexB] = entryA;
        }

        /// <summary>
        /// Empties the cell and returns what it held. The coordinate must be valid, because index
        /// -1 makes the list indexer throw.
        /// </summary>
        public T RemoveEntry(Tutorial.GridCoordinates coordinates)
        {
            int index = GetEntryIndex(coordinates);

            T removedEntry = cells[index];

            cells[index] = default(T);

            if (removedEntry != null)
            {
                entryList.Remove(removedEntry);
            }

            return removedEntry;
        }

        public T GetEntry(Tutorial.GridCoordinates coordinates)
        {
            return GetEntry(coordinates.X, coordinates.Y);
        }

        public List<T> GetEntries()
        {
            // Returns the live tracking list, not a copy; changing it changes the entry count, and
            // changing the grid while iterating it invalidates the enumeration.
            return entryList;
        }

        /// <summary>
        /// columnIndex must lie within the width; an invalid value gives index -1 and the indexer
        /// throws.
        /// </summary>
        public bool IsColumnFull(int columnIndex)
        {
            for (int i = 0; i < height; i++)
            {
                var entryIndex = GetEntryIndex(columnIndex, i);

                if (cells[entryIndex] == null)
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsRowFull(int rowIndex)
        {
            var start = GetRowStartIndex(rowIndex);
            var end = GetRowEndIndex(rowIndex);

            // The end index is exclusive: for width 5, row 2 checks indices 10 to 14.
            for (int i = start; i < end; i++)
            {
                if (cells[i] == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills container with the row's non-empty cells that are of type U, left to right. It is
        /// cleared first, so earlier contents are lost.
        /// </summary>
        public void GetRow<U>(int rowIndex, List<U> container) where U : class
        {
            var start = GetRowStartIndex(rowIndex);
            var end = GetRowEndIndex(rowIndex);

            container.Clear();

            for (int i = start; i < end; i++)
            {
                U entry = cells[i] as U;

                if (entry != null)
                {
                    container.Add(entry);
                }
            }
        }

        /// <summary>
        /// If a list is given, it first receives every entry that was on the grid, then all cells
        /// and tracking are reset.
        /// </summary>
        public void Clear(List<T> clearedEntries = null)
        {
            if (clearedEntries != null)
            {
                clearedEntries.Clear();
                clearedEntries.AddRange(entryList);
            }

            entryList.Clear();

            for (int i = 0; i < cells.Count; i++)
            {
                cells[i] = default(T);
            }

            entryList.Clear();
        }

        private int GetRowStartIndex(int rowIndex)
        {
            return GetEntryIndex(0, rowIndex);
        }

        private int GetRowEndIndex(int rowIndex)
        {
            return GetRowStartIndex(rowIndex) + width;
        }

        private int GetEntryIndex(Tutorial.GridCoordinates coordinates)
        {
            return GetEntryIndex(coordinates.X, coordinates.Y);
        }

        /// <summary>
        /// Example: width 5, (2,3) gives 3 * 5 + 2 = 17. Any coordinate outside the grid gives -1,
        /// which IsValidIndex rejects.
        /// </summary>
        private int GetEntryIndex(int x, int y)
        {
            if (x < 0 || x >= width || y < 0 || y >= height)
            {
                return -1;
            }

            return (y * width) + x;
        }

        private bool IsValidIndex(int index)
        {
            return index >= 0 && index < size;
        }
    }
}
