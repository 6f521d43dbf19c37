/*
 * Models an integer X/Y grid cell with value equality, binary serialization, distance and
 * adjacency checks, and a compact integer hash that can rebuild a coordinate. The nested
 * Serializer writes and reads the two fields, and the nested Comparer matches the class's own
 * equality and hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial
{
    [Serializable]
    public class GridCoordinateVO : IEquatable<GridCoordinateVO>
    {
        /// <summary>
        /// Writes X then Y as 32-bit ints, and Deserialize reads them back in that same order, so
        /// changing either order breaks data already saved.
        /// </summary>
        public class Serializer : ISerializer<GridCoordinateVO>
        {
            public void Serialize(BinaryWriter writer, GridCoordinateVO value)
            {
                writer.Write(value.X);
                writer.Write(value.Y);
            }

            public GridCoordinateVO Deserialize(BinaryReader reader)
            {
                return new GridCoordinateVO { X = reader.ReadInt32(), Y = reader.ReadInt32() };
            }
        }

        /// <summary>
        /// Uses the same X*1000+Y hash as GetHashCode, so collections using this comparer agree
        /// with the type's own equality.
        /// </summary>
        public class Comparer : IEqualityComparer<GridCoordinateVO>
        {
            public bool Equals(GridCoordinateVO x, GridCoordinateVO y)
            {
                return x.X == y.X && x.Y == y.Y;
            }

            public int GetHashCode(GridCoordinateVO obj)
            {
                return obj.X * 1000 + obj.Y;
            }
        }

        public int X;
        public int Y;

        public GridCoordinateVO()
        {
        }

        public GridCoordinateVO(GridCoordinateVO source) : this(source.X, source.Y)
        {
        }

        public GridCoordinateVO(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Subtracts coordA from coordB field by field, so (1,1) - (4,3) gives (3,2).
        /// </summary>
        public static GridCoordinateVO operator -(GridCoordinateVO coordA, GridCoordinateVO coordB)
        {
            return new GridCoordinateVO(coordB.X - coordA.X, coordB.Y - coordA.Y);
        }

        public static GridCoordinateVO CreateFromHash(int hash)
        {
            var newCoordinate = new GridCoordinateVO();
            newCoordinate.FromHash(hash);
            return newCoordinate;
        }

        /// <summary>
        /// Manhattan distance: from (1,2) to (4,0) gives 3 + 2 = 5.
        /// </summary>
        public int DistanceTo(GridCoordinateVO coordinate)
        {
            return Mathf.Abs(coordinate.X - X) + Mathf.Abs(coordinate.Y - Y);
        }

        /// <summary>
        /// True only for the four orthogonal neighbours; a diagonal cell sums to 2 and the same
        /// cell to 0.
        /// </summary>
        public bool IsAdjacent(GridCoordinateVO coordinate)
        {
            var x = Mathf.Abs(coordinate.X - X);
            var y = Mathf.Abs(coordinate.Y - Y);
            return (x + y) == 1;
        }

        public override string ToString()
        {
            return string.Format("({0}/{1})", X, Y);
        }

        /// <summary>
        /// Packs the cell as X*100+Y, so (3,7) becomes 307; FromHash splits it by division and
        /// remainder, which restores the same values only when X is non-negative and Y is 0 to 99.
        /// </summary>
        public int ToHash()
        {
            return X * 100 + Y;
        }

        public void FromHash(int hash)
        {
            X = GetXFromHash(hash);
            Y = GetYFromHash(hash);
        }

        /// <summary>
        /// With no == operator declared here, other == null is a reference check; Equals(object)
        /// passes null for objects of other types through its as cast.
        /// </summary>
        public bool Equals(GridCoordinateVO other)
        {
            return !(other == null) && (X == other.X && Y == other.Y);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GridCoordinateVO);
        }

        public override int GetHashCode()
        {
            return (X * 1000) + Y;
        }

        private int GetYFromHash(int hash)
        {
            return hash % 100;
        }

        private int GetXFromHash(int hash)
        {
            return hash / 100;
        }
    }
}
