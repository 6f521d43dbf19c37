using System;
using System.Collections;

using Org.BouncyCastle.Utilities;

namespace Org.BouncyCastle.Asn1
{
	/**
	 * A Vector containing Asn1Encodable objects only.
	 */
	public class Asn1EncodableVector
		: IEnumerable
	{
		private IList v;

		/// <summary>
		/// Elements keep the order they are given in.
		/// </summary>
		public Asn1EncodableVector(params Asn1Encodable[] v)
		{
			this.v = Platform.CreateArrayList();

			Add(v);
		}

		public static Asn1EncodableVector FromEnumerable(IEnumerable e)
		{
			var v = new Asn1EncodableVector();

			// Every element is cast to Asn1Encodable, so any other type throws
			// InvalidCastException.
			foreach (Asn1Encodable obj in e)
			{
				v.Add(obj);
			}

			return v;
		}

		/// <summary>
		/// Null elements are stored as they are, unlike AddOptional, and a null array throws in the
		/// foreach.
		/// </summary>
		public void Add(params Asn1Encodable[] objs)
		{
			foreach (Asn1Encodable obj in objs)
			{
				this.v.Add(obj);
			}
		}

        /// <summary>
        /// Accepts a null array and skips null elements, so optional fields can be passed without
        /// checks.
        /// </summary>
        public void AddOptional(params Asn1Encodable[] objs)
        {
            if (objs != null)
            {
				foreach (Asn1Encodable obj in objs)
				{
					if (obj != null)
					{
						this.v.Add(obj);
					}
				}
			}
        }

        /**
         * Return the object at position <code>index</code>.
         *
         * @param index the index of the object required
         * @return the object at position <code>index</code>.
         */
        public Asn1Encodable this[int index]
        {
            get { return (Asn1Encodable) v[index]; }
        }

        /**
         * Return the object at position <code>index</code>.
         *
         * @param index the index of the object required
         * @return the object at position <code>index</code>.
		 * 
		 * @see #get(int)
         */
		[Obsolete("Use 'object[index]' syntax instead")]
		public Asn1Encodable Get(int index)
		{
			return this[index];
		}

		/**
         * Return the size of the vector.
         *
         * @return the size of the vector.
         * @deprecated Use property 'Count'
         */
        [Obsolete("Use 'Count' property instead")]
        public int Size
        {
            get { return v.Count; }
        }

        /**
         * @return the size of the vector.
         */
        public int Count
        {
            get { return v.Count; }
        }

        public IEnumerator GetEnumerator()
		{
			return v.GetEnumerator();
		}
	}
}
