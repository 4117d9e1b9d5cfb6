// 016's DssOperationStoreBaseCmd asks netapi32 whether the machine is in a domain through these declarations.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("NortaVio.DSS.PowerShell.Common")]

namespace NortaVio.DSS.Common.Utils.Native {
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Объявления функций crypt32.dll и netapi32.dll, которыми пользуется эта сборка.
    /// </summary>
    internal static class Methods {
        /// <summary>
        /// CertNameToStr writes the name as text into psz, whose capacity csz is counted in
        /// characters, and its return value counts the characters including the terminating null.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint CertNameToStr(uint dwCertEncodingType, ref CRYPTOAPI_BLOB pName, uint dwStrType,
            StringBuilder psz, uint csz);

        /// <summary>
        /// CertStrToName follows the two-call pattern: with pbEncoded null it reports the needed
        /// byte count in pcbEncoded, and a second call with a buffer of that size fills it.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertStrToName(uint dwCertEncodingType, string pszX500, uint dwStrType, IntPtr pvReserved,
            byte[] pbEncoded, ref uint pcbEncoded, IntPtr ppszError);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptDecodeObject(uint dwCertEncodingType, uint lpszStructType, byte[] pbEncoded,
            uint cbEncoded, uint dwFlags, IntPtr pvStructInfo, ref uint pcbStructInfo);

        /// <summary>
        /// CryptEncodeObject writes to an unmanaged pointer, so the caller allocates that buffer,
        /// sized through pcbEncoded, and frees it.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptEncodeObject(uint dwCertEncodingType, uint lpszStructType, ref CERT_NAME_INFO pvStructInfo,
            IntPtr pbEncoded, ref uint pcbEncoded);

        /// <summary>
        /// The returned pointer refers to a CRYPT_OID_INFO owned by crypt32, or is zero when no
        /// entry matches.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CryptFindOIDInfo(uint dwKeyType, [MarshalAs(UnmanagedType.LPStr)] string pvKey, uint dwGroupId);

        /// <summary>
        /// The name buffer is allocated by netapi32 and has to be released with NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        internal static extern int NetGetJoinInformation(string lpServer, out IntPtr lpNameBuffer, out Constants.NetJoinStatus bufferType);

        [DllImport("netapi32.dll")]
        internal static extern int NetApiBufferFree(IntPtr buffer);
    }
}
