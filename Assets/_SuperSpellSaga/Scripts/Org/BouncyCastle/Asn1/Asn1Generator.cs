using System.IO;

namespace Org.BouncyCastle.Asn1
{
	/// <summary>
	/// Base class for generating that can take Asn1Encode objects.
	/// </summary>
	public abstract class Asn1Generator
	{
		private Stream _out;

		public abstract void AddObject(Asn1Encodable obj);

		public abstract Stream GetRawOutputStream();

		public abstract void Close();

		/// <summary>
		/// Asn1Generator Constructor.
		/// </summary>
		/// <param name="outStream">Output stream to be used.</param>
		protected Asn1Generator(Stream outStream)
		{
			// The stream is stored without checks, and subclasses write to it through Out.
			_out = outStream;
		}

		protected Stream Out
		{
			get { return _out; }
		}
	}
}
