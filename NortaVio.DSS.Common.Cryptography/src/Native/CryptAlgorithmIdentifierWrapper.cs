/*
 * Holds an algorithm OID and optional encoded parameters in managed form and converts them to and
 * from CRYPT_ALGORITHM_IDENTIFIER. The pointer and struct constructors copy any parameter bytes
 * out of native memory at once, so the wrapper does not depend on the source buffer afterwards.
 * MarshalStructure goes the other way and copies the parameters into an HGlobal block. That block
 * stays alive until Dispose, so the returned structure must not outlive the wrapper.
 */
using System;
using System.Runtime.InteropServices;
using NortaVio.DSS.Common.Utils.Native;
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public sealed class CryptAlgorithmIdentifierWrapper : QSMarshalDisposer<CRYPT_ALGORITHM_IDENTIFIER>
	{
		private string oid;

		private byte[] encodedParameters;

		private HGlobalSafeHandle encodedParametersPtr;

		public string Oid => oid;

		public byte[] EncodedParameters => encodedParameters;

		public CryptAlgorithmIdentifierWrapper(string oid)
		{
			if (string.IsNullOrEmpty(oid))
			{
				throw new ArgumentNullException("oid");
			}
			this.oid = oid;
		}

		public CryptAlgorithmIdentifierWrapper(string oid, byte[] parameters)
		{
			if (string.IsNullOrEmpty(oid))
			{
				throw new ArgumentNullException("oid");
			}
			this.oid = oid;
			encodedParameters = parameters;
		}

		/// <summary>
		/// Takes whatever OID the native structure holds; a cbData of 0 leaves EncodedParameters
		/// null.
		/// </summary>
		public CryptAlgorithmIdentifierWrapper(IntPtr algIdentifierPtr)
		{
			if (algIdentifierPtr == IntPtr.Zero)
			{
				throw new ArgumentNullException("algIdentifierPtr");
			}
			CRYPT_ALGORITHM_IDENTIFIER algIdentifier = Marshal.PtrToStructure<CRYPT_ALGORITHM_IDENTIFIER>(algIdentifierPtr);
			oid = algIdentifier.pszObjId;
			if (algIdentifier.Parameters.cbData > 0)
			{
				encodedParameters = new byte[(int)algIdentifier.Parameters.cbData];
				Marshal.Copy(algIdentifier.Parameters.pbData, encodedParameters, 0, encodedParameters.Length);
			}
		}

		public CryptAlgorithmIdentifierWrapper(CRYPT_ALGORITHM_IDENTIFIER algIdentifierStruct)
		{
			if (string.IsNullOrEmpty(algIdentifierStruct.pszObjId))
			{
				throw new ArgumentNullException("algIdentifierStruct.pszObjId)");
			}
			oid = algIdentifierStruct.pszObjId;
			if (algIdentifierStruct.Parameters.cbData > 0)
			{
				encodedParameters = new byte[(int)algIdentifierStruct.Parameters.cbData];
				Marshal.Copy(algIdentifierStruct.Parameters.pbData, encodedParameters, 0, encodedParameters.Length);
			}
		}

		public override CRYPT_ALGORITHM_IDENTIFIER MarshalStructure()
		{
			CRYPT_ALGORITHM_IDENTIFIER result = default(CRYPT_ALGORITHM_IDENTIFIER);
			result.pszObjId = oid;
			// With null parameters the Parameters blob stays zeroed, with cbData 0 and pbData
			// null.
			if (encodedParameters != null)
			{
				result.Parameters = default(CRYPTOAPI_BLOB);
				encodedParametersPtr = new HGlobalSafeHandle(encodedParameters.Length);
				Marshal.Copy(encodedParameters, 0, (IntPtr)encodedParametersPtr, encodedParameters.Length);
				result.Parameters.cbData = (uint)encodedParameters.Length;
				result.Parameters.pbData = (IntPtr)encodedParametersPtr;
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			// encodedParametersPtr stays null until MarshalStructure has run with parameters, so
			// otherwise nothing is freed.
			if (encodedParametersPtr != null)
			{
				encodedParametersPtr.Dispose();
			}
		}
	}
}
