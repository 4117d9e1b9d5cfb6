/*
 * Builds the native parameter structures for CAdES signing, co-signing, encoding, proxy and
 * time-stamp service connections from managed fields. Each wrapper's MarshalStructure copies its
 * simple fields into the native structure. For each nested wrapper or by-value structure, it
 * marshals the nested value into an unmanaged buffer, stores that pointer in the result and
 * records the buffer in a private field. Nested wrappers are marshaled recursively, so
 * CadesSignMessageParaWrapper reaches CadesSignParaWrapper, which reaches the proxy and service
 * connection wrappers. Dispose releases each recorded buffer with the allocator that created it,
 * and in most wrappers also disposes the nested wrappers. The returned structure is only usable
 * until Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;


namespace NortaVio.DSS.Common.Cryptography.Native
{
    public class CadesCosignParaWrapper : QSMarshalDisposer<CADES_COSIGN_PARA>
    {
        /// <summary>
        /// Defaults to the marshaled size of CADES_COSIGN_PARA and is copied into dwSize of the
        /// structure produced.
        /// </summary>
        public int dwSize = Marshal.SizeOf(typeof(CADES_COSIGN_PARA));
        public IntPtr pSigner;
        /// <summary>
        /// Marshaled into its own buffer by MarshalStructure and disposed together with this
        /// wrapper.
        /// </summary>
        public CadesSignParaWrapper pCadesSignPara;
        /// <summary>
        /// Holds the marshaled CADES_SIGN_PARA, and stays zero while pCadesSignPara is null or
        /// MarshalStructure has not run.
        /// </summary>
        private IntPtr _bufpCadesSignPara = IntPtr.Zero; 

        public override CADES_COSIGN_PARA MarshalStructure()
        {
            var result = new CADES_COSIGN_PARA();
            result.dwSize = dwSize;
            result.pSigner = pSigner;

            // When no sign parameters are set, result.pCadesSignPara keeps its default zero
            // pointer.
            if (pCadesSignPara != null)
            {
                var cadesSignParas = pCadesSignPara.MarshalStructure();
                _bufpCadesSignPara = Marshal.AllocHGlobal(Marshal.SizeOf(cadesSignParas));
                // fDeleteOld is false because the buffer was just allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(cadesSignParas, _bufpCadesSignPara, false);
                result.pCadesSignPara = _bufpCadesSignPara;
            }
            return result;
        }


        /// <summary>
        /// The buffer is freed first, and then the nested wrapper releases the buffers that the
        /// copied structure pointed to, so native code must be finished with the result before this
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_bufpCadesSignPara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufpCadesSignPara);
            }
            if (pCadesSignPara != null)
            {
                pCadesSignPara.Dispose();
            }
        }
    }

    public class CadesEncodeInfoWrapper : QSMarshalDisposer<CADES_ENCODE_INFO>
    {
        public readonly int cbSize = Marshal.SizeOf(typeof(CADES_ENCODE_INFO));

        public CMsgSignedEncodeInfoWrapper pSignedEncodeInfo;

        /// <summary>
        /// Starts as InvalidHandle rather than null, so the null check in Dispose passes even if
        /// MarshalStructure was never called.
        /// </summary>
        private NortaVio.DSS.Common.Utils.Native.HGlobalSafeHandle _pSignedEncodeInfo = NortaVio.DSS.Common.Utils.Native.HGlobalSafeHandle.InvalidHandle;

        public override CADES_ENCODE_INFO MarshalStructure()
        {
            // The signed encode info is required, and a null value fails before any memory is
            // allocated.
            if (this.pSignedEncodeInfo == null)
                throw new ArgumentNullException("pSignedEncodeInfo");

            var info = new CADES_ENCODE_INFO() { cbSize = this.cbSize };
            // The buffer is sized from the nested wrapper's cbSize field instead of measuring the
            // marshaled structure.
            this._pSignedEncodeInfo = new NortaVio.DSS.Common.Utils.Native.HGlobalSafeHandle(pSignedEncodeInfo.cbSize);
            Marshal.StructureToPtr(pSignedEncodeInfo.MarshalStructure(), this._pSignedEncodeInfo.DangerousGetHandle(), false);
            info.pSignedEncodeInfo = this._pSignedEncodeInfo.DangerousGetHandle();

            return info;

        }

        /// <summary>
        /// Only the handle allocated here is released; the nested pSignedEncodeInfo wrapper is not
        /// disposed by this method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this._pSignedEncodeInfo != null)
            {
                this._pSignedEncodeInfo.Dispose();
            }
        }

    }

    public class CadesProxyParaWrapper : QSMarshalDisposer<CADES_PROXY_PARA>
    {
        public int dwSize = Marshal.SizeOf(typeof(CADES_PROXY_PARA));
        public string wszProxyUri;
        /// <summary>
        /// A structure object copied by value into a CoTaskMem buffer during MarshalStructure.
        /// </summary>
        public CADES_AUTH_PARA pProxyAuthPara;
        private IntPtr _bufProxyAuthPara = IntPtr.Zero;
        /// <summary>
        /// Receives the pointer that StructureToPtr hands out; this wrapper owns it and frees it in
        /// Dispose.
        /// </summary>
        private IntPtr _bufSelf = IntPtr.Zero;
        public override CADES_PROXY_PARA MarshalStructure()
        {
            var result = new CADES_PROXY_PARA();
            result.dwSize = dwSize;
            result.wszProxyUri = wszProxyUri;
            // Without auth parameters, the native pointer is set explicitly to zero.
            if (pProxyAuthPara != null)
            {
                _bufProxyAuthPara = Marshal.AllocCoTaskMem(Marshal.SizeOf(pProxyAuthPara));
                Marshal.StructureToPtr(pProxyAuthPara, _bufProxyAuthPara, false);
                result.pProxyAuthPara = _bufProxyAuthPara;
            }
            else
            {
                result.pProxyAuthPara = IntPtr.Zero;
            }
            return result;
        }

        /// <summary>
        /// Marshals the whole proxy structure into a CoTaskMem buffer for callers that need a
        /// pointer rather than a structure value. The auth buffer inside it is also allocated by
        /// the MarshalStructure call made here.
        /// </summary>
        public IntPtr StructureToPtr()
        {
            CADES_PROXY_PARA paras = MarshalStructure();
            _bufSelf = Marshal.AllocCoTaskMem(Marshal.SizeOf(paras));
            Marshal.StructureToPtr(paras, _bufSelf, false);
            return _bufSelf;
        }

        /// <summary>
        /// Both buffers came from AllocCoTaskMem, so they are released with FreeCoTaskMem.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_bufProxyAuthPara != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(_bufProxyAuthPara);
            }
            if (_bufSelf != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(_bufSelf);
            }
        }
    }

    public class CadesServiceConnectionParaWrapper : QSMarshalDisposer<CADES_SERVICE_CONNECTION_PARA>
    {
        public int dwSize = Marshal.SizeOf(typeof(CADES_SERVICE_CONNECTION_PARA));
        public string wszUri;
        private IntPtr _bufCadesAuthPara = IntPtr.Zero;

        /// <summary>
        /// Only the size and URI are filled, so no unmanaged buffer is allocated by this method.
        /// </summary>
        public override CADES_SERVICE_CONNECTION_PARA MarshalStructure()
        {
            return new CADES_SERVICE_CONNECTION_PARA
            {
                dwSize = dwSize,
                wszUri = wszUri
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (_bufCadesAuthPara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufCadesAuthPara);
            }
        }
    }

    public class CadesSignMessageParaWrapper : QSMarshalDisposer<CADES_SIGN_MESSAGE_PARA>
    {
        public int dwSize = Marshal.SizeOf(typeof(CADES_SIGN_MESSAGE_PARA));
        public CryptSignMessageParaWrapper pSignMessagePara;
        public CadesSignParaWrapper pCadesSignPara;
        private IntPtr _bufCryptSignMessagePara = IntPtr.Zero;
        private IntPtr _bufCadesSignMessagePara = IntPtr.Zero;

        /// <summary>
        /// Both nested wrappers are required; a null pSignMessagePara or pCadesSignPara throws
        /// NullReferenceException here. Each is marshaled into its own HGlobal buffer.
        /// </summary>
        public override CADES_SIGN_MESSAGE_PARA MarshalStructure()
        {
            var result = new CADES_SIGN_MESSAGE_PARA();
            result.dwSize = dwSize;
            var cryptSignMessagePara = pSignMessagePara.MarshalStructure();
            _bufCryptSignMessagePara = Marshal.AllocHGlobal(Marshal.SizeOf(cryptSignMessagePara));
            Marshal.StructureToPtr(cryptSignMessagePara, _bufCryptSignMessagePara, false);
            result.pSignMessagePara = _bufCryptSignMessagePara;

            var cadesSignPara = pCadesSignPara.MarshalStructure();
            _bufCadesSignMessagePara = Marshal.AllocHGlobal(Marshal.SizeOf(cadesSignPara));
            Marshal.StructureToPtr(cadesSignPara, _bufCadesSignMessagePara, false);
            result.pCadesSignPara = _bufCadesSignMessagePara;

            return result;
        }

        /// <summary>
        /// This wrapper's own buffers are freed before the nested wrappers release the memory those
        /// buffers point into.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_bufCryptSignMessagePara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufCryptSignMessagePara);
            }
            if (_bufCadesSignMessagePara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufCadesSignMessagePara);
            }
            if (pCadesSignPara != null)
            {
                pCadesSignPara.Dispose();
            }
            if (pSignMessagePara != null)
            {
                pSignMessagePara.Dispose();
            }
        }
    }

    public class CadesSignParaWrapper : QSMarshalDisposer<CADES_SIGN_PARA>
    {
        public int dwSize = Marshal.SizeOf(typeof(CADES_SIGN_PARA));
        public int dwCadesType;
        public int cAdditionalOCSPServices;
        /// <summary>
        /// Only the certificate's Handle goes into the native structure, so the certificate object
        /// must stay alive while native code uses the result.
        /// </summary>
        public X509Certificate2 pSignerCert;
        public string szHashAlgorithm;
        /// <summary>
        /// Passed through unchanged; this wrapper neither opens nor closes the store.
        /// </summary>
        public IntPtr hAdditionalStore;
        /// <summary>
        /// A caller-owned pointer passed through as is; it is used only when
        /// cAdditionalOCSPServices is positive.
        /// </summary>
        public IntPtr rgAdditionalOCSPServices;
        public CadesServiceConnectionParaWrapper pTspConnectionPara;
        public CadesProxyParaWrapper pProxyPara;
        public CADES_EXTRA_PARA pExtraPara;
        private IntPtr _bufSignerCert = IntPtr.Zero;
        private IntPtr _bufTspConnectionPara = IntPtr.Zero;
        private IntPtr _bufProxyPara = IntPtr.Zero;
        private IntPtr _bufExtraPara = IntPtr.Zero;

        public override CADES_SIGN_PARA MarshalStructure()
        {
            var result = new CADES_SIGN_PARA();
            result.dwSize = dwSize;
            result.dwCadesType = dwCadesType;
            // With no certificate, pSignerCert keeps its default zero pointer.
            if (pSignerCert != null)
            {
                result.pSignerCert = pSignerCert.Handle;
            }
            result.szHashAlgorithm = szHashAlgorithm;
            result.hAdditionalStore = hAdditionalStore;
            // The count gates the array: with cAdditionalOCSPServices 0 and a non-zero
            // rgAdditionalOCSPServices, both native fields stay zero and the array is not passed.
            if (cAdditionalOCSPServices > 0)
            {
                result.rgAdditionalOCSPServices = rgAdditionalOCSPServices;
                result.cAdditionalOCSPServices = cAdditionalOCSPServices;
            }
            if (pTspConnectionPara != null)
            {
                CADES_SERVICE_CONNECTION_PARA tspConnectionParaWrapped = pTspConnectionPara.MarshalStructure();
                _bufTspConnectionPara = Marshal.AllocHGlobal(Marshal.SizeOf(tspConnectionParaWrapped));
                Marshal.StructureToPtr(tspConnectionParaWrapped, _bufTspConnectionPara, false);
                result.pTspConnectionPara = _bufTspConnectionPara;
            }
            if (pProxyPara != null)
            {
                // The proxy wrapper allocates its own auth buffer here, and that buffer is freed
                // when Dispose below disposes pProxyPara.
                CADES_PROXY_PARA proxyTspPara = pProxyPara.MarshalStructure();
                _bufProxyPara = Marshal.AllocHGlobal(Marshal.SizeOf(proxyTspPara));
                Marshal.StructureToPtr(proxyTspPara, _bufProxyPara, false);
                result.pProxyPara = _bufProxyPara;
            }
            if (pExtraPara != null)
            {
                // The extra parameters use CoTaskMem, unlike the other buffers, and Dispose frees
                // them to match.
                _bufExtraPara = Marshal.AllocCoTaskMem(Marshal.SizeOf(pExtraPara));
                Marshal.StructureToPtr(pExtraPara, _bufExtraPara, false);
                result.pCadesExtraPara = _bufExtraPara;
            }
            return result;
        }

        /// <summary>
        /// Frees this wrapper's buffers and then disposes the time-stamp and proxy wrappers, which
        /// own the buffers nested inside them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_bufSignerCert != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufSignerCert);
            }
            if (_bufTspConnectionPara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufTspConnectionPara);
            }
            if (_bufProxyPara != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_bufProxyPara);
            }
            if (_bufExtraPara != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(_bufExtraPara);
            }
            if (pTspConnectionPara != null)
            {
                pTspConnectionPara.Dispose();
            }
            if (pProxyPara != null)
            {
                pProxyPara.Dispose();
            }
        }
    }
}
