/*
 * Wraps the four CryptoAPI handle kinds (provider context, key, hash and certificate store) in
 * SafeHandle subclasses, so the runtime frees each one through its matching NativeMethods call on
 * dispose or finalization. Each treats 0 and -1 as invalid, and never frees a handle it was built
 * with ownsHandle false.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    /// <summary>Хэндл контекста криптопровайдера (HCRYPTPROV), освобождается CryptReleaseContext.</summary>
    public sealed class SafeCryptProviderHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The P/Invoke marshaler uses this constructor for returned or out handles, and the
        /// wrapper then owns the handle.
        /// </summary>
        public SafeCryptProviderHandle() : base(true)
        {
        }

        public SafeCryptProviderHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Each access returns a new wrapper around zero. It reports IsInvalid, so ReleaseHandle
        /// never runs for it.
        /// </summary>
        public static SafeCryptProviderHandle InvalidHandle => new SafeCryptProviderHandle(IntPtr.Zero, true);

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CryptReleaseContext(handle, 0);
        }
    }

    /// <summary>Хэндл ключа (HCRYPTKEY), освобождается CryptDestroyKey.</summary>
    public sealed class SafeCryptKeyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeCryptKeyHandle() : base(true)
        {
        }

        public SafeCryptKeyHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(handle);
        }

        public static SafeCryptKeyHandle InvalidHandle => new SafeCryptKeyHandle(IntPtr.Zero, true);

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CryptDestroyKey(handle);
        }
    }

    /// <summary>Хэндл хэша (HCRYPTHASH), освобождается CryptDestroyHash.</summary>
    public sealed class SafeCryptHashHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeCryptHashHandle() : base(true)
        {
        }

        public SafeCryptHashHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(handle);
        }

        public static SafeCryptHashHandle InvalidHandle => new SafeCryptHashHandle(IntPtr.Zero, true);

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CryptDestroyHash(handle);
        }
    }

    /// <summary>Хэндл хранилища сертификатов (HCERTSTORE), закрывается CertCloseStore.</summary>
    public class SafeCertStoreHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeCertStoreHandle() : base(true)
        {
        }

        /// <summary>
        /// With ownsHandle false, the store stays open after the wrapper is disposed, which suits a
        /// store owned elsewhere.
        /// </summary>
        public SafeCertStoreHandle(IntPtr handle, bool ownsHandle) : base(ownsHandle)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CertCloseStore(handle, 0);
        }
    }
}
