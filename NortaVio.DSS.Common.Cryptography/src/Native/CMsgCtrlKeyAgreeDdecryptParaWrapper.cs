/*
 * Produces a CMSG_CTRL_KEY_AGREE_DECRYPT_PARA in which MarshalStructure fills only cbSize, from
 * the inherited GetSize, and leaves every other field at its default; Dispose defers entirely to
 * the base class.
 */
namespace NortaVio.DSS.Common.Cryptography.Native
{
	public sealed class CMsgCtrlKeyAgreeDdecryptParaWrapper : QSMarshalDisposer<CMSG_CTRL_KEY_AGREE_DECRYPT_PARA>
	{
		public CMsgCtrlKeyAgreeDdecryptParaWrapper(SafeCryptProviderHandle hProv,
												   NativeConstants.KeySpec keySpec)
		{
		}

		public override CMSG_CTRL_KEY_AGREE_DECRYPT_PARA MarshalStructure()
		{
			CMSG_CTRL_KEY_AGREE_DECRYPT_PARA result = new CMSG_CTRL_KEY_AGREE_DECRYPT_PARA();
			result.cbSize = (uint)this.GetSize();

			return result;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
