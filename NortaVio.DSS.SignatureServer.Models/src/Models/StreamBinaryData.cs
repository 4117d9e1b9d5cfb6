using System.IO;

namespace NortaVio.DSS.SignatureServer.Models
{
	/// <summary>
	/// StreamBinaryData
	/// </summary>
	/// <seealso cref="BinaryData" />
	/// <seealso cref="System.IDisposable" />
	public class StreamBinaryData : BinaryData, System.IDisposable
	{
		/// <summary>
		/// Gets the stream.
		/// </summary>
		/// <value>
		/// The stream.
		/// </value>
		public StreamWithHashing Stream { get; }

		/// <summary>
		/// Gets or sets a value indicating whether [supports streaming].
		/// </summary>
		/// <value>
		/// <c>true</c> if [supports streaming]; otherwise, <c>false</c>.
		/// </value>
		public override bool SupportsStreaming { get; set; } = true;

		/// <summary>
		/// Creates an instance of StreamBinaryData
		/// </summary>
		/// <param name="stream">
		/// Binary stream data.
		/// </param>
		/// <param name="contentType">
		/// Content type of data from stream.
		/// </param>
		/// <param name="contentInfo">
		/// Content info.
		/// </param>
		public StreamBinaryData(StreamWithHashing stream, string contentType, string contentInfo)
		{
			// The stream is kept as given, not copied, and this object disposes it, so ownership
			// passes here.
			Stream = stream;
		}

		/// <summary>
		/// Gets a flag indicating that the object data hash can be set via Hash and HashAlg properties.
		/// </summary>
		public override bool CanSetHash => true;

		/// <summary>
		/// Gets or sets the hash value of binary data if it is known.
		/// </summary>
		public override byte[] Hash { get; set; }

		/// <summary>
		/// Gets or sets the hashing algorithm of @Hash value if it is known.
		/// Value will be used for performing DigestMismatch check when checking signature.
		/// </summary>
		public override int HashAlg { get; set; }

		/// <summary>
		/// Gets bytes of this BinaryData object as a Stream.
		/// </summary>
		/// <returns>Stream representation.</returns>
		public override Stream GetStream()
		{
			// Returns the held instance itself, so reads here move the same position GetBytes
			// copies from.
			return Stream;
		}

		/// <summary>
		/// Gets bytes of this BinaryData object.
		/// </summary>
		/// <returns>Byte array representation.</returns>
		public override byte[] GetBytes()
		{
			using (var memoryStream = new MemoryStream())
			{
				// Copies from the current position to the end and leaves the stream there, so a
				// second call returns only what remains.
				Stream.CopyTo(memoryStream);
				return memoryStream.ToArray();
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A null stream from the constructor is tolerated; nothing is released on the
				// finalizer path.
				Stream?.Dispose();
			}
		}

		public void Dispose()
		{
			// Не изменяйте этот код. Разместите код очистки в методе "Dispose(bool disposing)".
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}

	}
}
