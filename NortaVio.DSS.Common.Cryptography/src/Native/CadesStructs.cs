/*
 * Managed mirrors of CAdES SDK parameter structures for P/Invoke. Sequential layout keeps the
 * declared field order, and each carries a leading size field. Nested parameter blocks are linked
 * through IntPtr fields, so the memory they point to has to stay alive for the whole native call.
 */
using System;
using System.Runtime.InteropServices;

// Структуры CAdES SDK поставщика СКЗИ (внешний код, не Windows SDK): объявлены только поля,
// которыми пользуются обёртки из CADSESConstDef.cs.
namespace NortaVio.DSS.Common.Cryptography.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CADES_SIGN_PARA
    {
        public int dwSize;
        public int dwCadesType;
        public IntPtr pSignerCert;
        /// <summary>
        /// Marshaled as an ANSI string, unlike the UTF-16 URI fields below.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)] public string szHashAlgorithm;
        public IntPtr hAdditionalStore;
        public IntPtr pTspConnectionPara;
        public IntPtr pProxyPara;
        public IntPtr pCadesExtraPara;
        public int cAdditionalOCSPServices;
        public IntPtr rgAdditionalOCSPServices;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CADES_COSIGN_PARA
    {
        public int dwSize;
        public IntPtr pSigner;
        public IntPtr pCadesSignPara;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CADES_SIGN_MESSAGE_PARA
    {
        public int dwSize;
        public IntPtr pSignMessagePara;
        public IntPtr pCadesSignPara;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CADES_ENCODE_INFO
    {
        public int cbSize;
        public IntPtr pSignedEncodeInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CADES_PROXY_PARA
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.LPWStr)] public string wszProxyUri;
        public IntPtr pProxyAuthPara;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CADES_SERVICE_CONNECTION_PARA
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.LPWStr)] public string wszUri;
        public IntPtr pAuthPara;
    }

    /// <summary>Параметры аутентификации; вызывающие сравнивают ссылку с null, поэтому класс.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CADES_AUTH_PARA
    {
        /// <summary>
        /// Marshal.SizeOf counts only the fields declared here, so with dwSize alone this is 4.
        /// </summary>
        public int dwSize = Marshal.SizeOf(typeof(CADES_AUTH_PARA));
    }

    /// <summary>Дополнительные параметры подписи; вызывающие сравнивают ссылку с null, поэтому класс.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CADES_EXTRA_PARA
    {
        public int dwSize = Marshal.SizeOf(typeof(CADES_EXTRA_PARA));
    }
}
