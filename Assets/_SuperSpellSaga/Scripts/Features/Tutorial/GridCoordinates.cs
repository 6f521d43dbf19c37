/*
 * Holds an immutable integer grid cell with value equality, Manhattan distance and orthogonal
 * adjacency checks. A nested serializer stores it as two 32-bit integers, and a nested comparer
 * mirrors the struct's own Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial {
    [Serializable]
    public struct GridCoordinates : IEquatable<GridCoordinates> {

        public readonly int X;
        public readonly int Y;
        /// <summary>
        /// Both axes are negative, so IsValid returns false for this value.
        /// </summary>
        public static readonly GridCoordinates Undefined = new GridCoordinates(-1, -1);
        public class Serializer : ISerializer<GridCoordinates> {

            public void Serialize(BinaryWriter writer, GridCoordinates value) {
                writer.Write(value.X);
                writer.Write(value.Y);
            }

            public GridCoordinates Deserialize(BinaryReader reader) {
                // C# evaluates arguments left to right, so the first integer read becomes X,
                // matching the write order.
                return new GridCoordinates(reader.ReadInt32(), reader.ReadInt32());
            }

        }

        public class Comparer : IEqualityComparer<GridCoordinates> {

            public bool Equals(GridCoordinates x, GridCoordinates y) {
                return (x.X == y.X && x.Y == y.Y);
            }

            public int GetHashCode(GridCoordinates obj) {
                // Same formula as GetHashCode: (2,5) gives 2005.
                return obj.X * 1000 + obj.Y;
            }
        }

        /// <summary>
        /// Yields the right operand minus the left: (1,1) - (4,5) gives (3,4).
        /// </summary>
        public static GridCoordinates operator -(GridCoordinates coordA, GridCoordinates coordB) {
            return new GridCoordinates(coordB.X - coordA.X, coordB.Y - coordA.Y);
        }

        public GridCoordinates(GridCoordinates source) : this(source.X, source.Y) { }

        public GridCoordinates(int x, int y) {
            X = x;
            Y = y;
        }

        public bool IsValid() {
            return (X >= 0 && Y >= 0);
        }

        public int DistanceTo(GridCoordinates coordinate) {
            // Manhattan distance: (0,0) to (2,3) gives 5.
            return Mathf.Abs(coordinate.X - X) + Mathf.Abs(coordinate.Y - Y);
        }

        public bool IsAdjacent(GridCoordinates coordinate) {
            int dx = Mathf.Abs(coordinate.X - X);
            int dy = Mathf.Abs(coordinate.Y - Y);
            // Only orthogonal neighbours qualify: a diagonal step sums to 2 and the same cell to
            // 0.
            return dx + dy == 1;
        }

        public override string ToString() {
            return $"({X}/{Y})";
        }
        public int ToHash() {
            // Uses a factor of 100 rather than 1000: (2,5) gives 205.
            return X * 100 + Y;
        }

        #region equals and hash

        public bool Equals(GridCoordinates other) {
            return X == other.X && Y == other.Y;
        }

        public override bool Equals(object obj) {
            // Null or any other type yields false.
            return obj is GridCoordinates && Equals((GridCoordinates) obj);
        }

        public override int GetHashCode() {
            return X * 1000 + Y;
        }

        #endregion

    }
}
