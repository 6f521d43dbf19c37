/*
 * A player's game grid with its size and fill state. Entries can be read singly by coordinate
 * struct or by x and y, or all at once; coordinates can be checked for validity either way, and a
 * column can be checked for being full.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api
{
    public interface IGameGrid
    {
        SuperSpellPlayer Owner { get; }

        int Width { get; }
        int Height { get; }
        int Size { get; }
        bool IsFull  { get; }
        bool IsEmpty { get; }

        int GetEntryCount();

        GridEntry GetEntry(GridCoordinates coordinates);
        GridEntry GetEntry(int x, int y);

        List<GridEntry> GetEntries();

        bool IsColumnFull(int columnIndex);
        bool IsValidCoordinate(GridCoordinates coordinate);
        bool IsValidCoordinate(int x, int y);
    }
}
