/*
 * Converts between managed data and the native CERT_ID and CERT_ISSUER_SERIAL_NUMBER structures.
 * These identify a certificate by issuer and serial number, the only CERT_ID choice these wrappers
 * accept. A wrapper is built either from managed byte arrays or from an existing native structure,
 * whose bytes are copied into managed arrays. MarshalStructure copies the bytes back into new
 * HGlobalSafeHandle buffers that the returned structure points to. CertIdWrapper delegates the
 * issuer and serial part to CertIssuerSeialNumberWrapper and disposes it, which frees those
 * buffers.
 */
using NortaVio.DSS.Common.Cryptography.Properties;
using NortaVio.DSS.Common.Utils.Native;
using System;
using System.Runtime.InteropServices;


namespace NortaVio.DSS.Common.Cryptography.Native
{
    public sealed class CertIdWrapper : QSMarshalDisposer<CERT_ID>
    {
        /// <summary>
        /// Set only by the constructors; any choice other than CERT_ID_ISSUER_SERIAL_NUMBER is
        /// rejected there, in MarshalStructure and in Dispose.
        /// </summary>
        private NativeConstants.CertId idChoice;

        private CertIssuerSeialNumberWrapper issuerSerialNumber;

        public NativeConstants.CertId IdChoice
        {
            get
            {
                return this.idChoice;
            }
        }

        public CertIssuerSeialNumberWrapper IssuerSerialNumber
        {
            get
            {
                return this.issuerSerialNumber;
            }
        }

        public CertIdWrapper(CertIssuerSeialNumberWrapper issuerSerialNumber)
        {
            this.idChoice = NativeConstants.CertId.CERT_ID_ISSUER_SERIAL_NUMBER;
            this.issuerSerialNumber = issuerSerialNumber ?? throw new ArgumentNullException(nameof(issuerSerialNumber));
        }

        /// <summary>
        /// Reads a native CERT_ID; an unsupported dwIdChoice throws InvalidOperationException with
        /// the choice in the message.
        /// </summary>
        public CertIdWrapper(CERT_ID certIdStruct)
        {
            this.idChoice = (NativeConstants.CertId)certIdStruct.dwIdChoice;
            if (this.idChoice == NativeConstants.CertId.CERT_ID_ISSUER_SERIAL_NUMBER)
            {
                // The nested constructor copies the native bytes, so this wrapper no longer
                // depends on the memory behind certIdStruct.
                this.issuerSerialNumber = new CertIssuerSeialNumberWrapper(certIdStruct.Value.IssuerSerialNumber);
            }
            else
                throw new InvalidOperationException(string.Format(Resources.ErrMsgCertIdTypeNotSupported, this.idChoice.ToString()));
        }

        public override CERT_ID MarshalStructure()
        {
            CERT_ID certId = new CERT_ID();
            if (this.idChoice == NativeConstants.CertId.CERT_ID_ISSUER_SERIAL_NUMBER)
            {
                certId.dwIdChoice = (uint) this.idChoice;
                // The issuer and serial buffers are allocated by the nested wrapper and stay valid
                // until this wrapper is disposed.
                certId.Value.IssuerSerialNumber = this.issuerSerialNumber.MarshalStructure();
            }
            else
                throw new InvalidOperationException(string.Format(Resources.ErrMsgCertIdTypeNotSupported, this.idChoice.ToString()));

            return certId;
        }

        protected override void Dispose(bool disposing)
        {
            if (this.idChoice == NativeConstants.CertId.CERT_ID_ISSUER_SERIAL_NUMBER)
            {
                this.issuerSerialNumber.Dispose();
            }
            else
                throw new InvalidOperationException(string.Format(Resources.ErrMsgCertIdTypeNotSupported, this.idChoice.ToString()));
        }
    }

    public sealed class CertIssuerSeialNumberWrapper : QSMarshalDisposer<CERT_ISSUER_SERIAL_NUMBER>
    {
        private byte[] issuer;

        private byte[] serialNumber;

        private HGlobalSafeHandle issuerPtr;

        private HGlobalSafeHandle serialNumberPtr;

        public byte[] Issuer
        {
            get
            {
                return this.issuer;
            }
        }

        public byte[] SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
        }

        /// <summary>
        /// Null and empty arrays are both rejected with ArgumentNullException. The arrays are
        /// stored by reference, so later changes by the caller show up in the next
        /// MarshalStructure.
        /// </summary>
        public CertIssuerSeialNumberWrapper(byte[] issuer, byte[] serialNumber)
        {
            if (issuer == null || issuer.Length == 0)
                throw new ArgumentNullException(nameof(issuer));

            if (serialNumber == null || serialNumber.Length == 0)
                throw new ArgumentNullException(nameof(serialNumber));

            this.issuer = issuer;
            this.serialNumber = serialNumber;
        }

        public CertIssuerSeialNumberWrapper(CERT_ISSUER_SERIAL_NUMBER certIdStruct)
        {
            // A blob with zero length or a null data pointer is rejected before any copy.
            if (certIdStruct.Issuer.cbData == 0 || certIdStruct.Issuer.pbData == IntPtr.Zero)
                throw new ArgumentException("certIdStruct.Issuer");

            if (certIdStruct.SerialNumber.cbData == 0 || certIdStruct.SerialNumber.pbData == IntPtr.Zero)
                throw new ArgumentException("certIdStruct.SerialNumber");

            // Copies exactly cbData bytes from native memory into a new managed array.
            this.issuer = new byte[certIdStruct.Issuer.cbData];
            Marshal.Copy(certIdStruct.Issuer.pbData, issuer, 0, issuer.Length);

            this.serialNumber = new byte[certIdStruct.SerialNumber.cbData];
            Marshal.Copy(certIdStruct.SerialNumber.pbData, serialNumber, 0, serialNumber.Length);
        }

        public override CERT_ISSUER_SERIAL_NUMBER MarshalStructure()
        {
            var info = new CERT_ISSUER_SERIAL_NUMBER();
            info.Issuer = new CRYPTOAPI_BLOB();
            info.SerialNumber = new CRYPTOAPI_BLOB();

            // Each blob gets a new HGlobal buffer holding a copy of the managed bytes, and cbData
            // is set to the array length.
            this.issuerPtr = new HGlobalSafeHandle(issuer.Length);
            Marshal.Copy(this.issuer, 0, this.issuerPtr.DangerousGetHandle(), issuer.Length);
            info.Issuer.pbData = this.issuerPtr.DangerousGetHandle();
            info.Issuer.cbData = (uint)issuer.Length;

            this.serialNumberPtr = new HGlobalSafeHandle(this.serialNumber.Length);
            Marshal.Copy(this.serialNumber, 0, serialNumberPtr.DangerousGetHandle(), serialNumber.Length);
            info.SerialNumber.pbData = this.serialNumberPtr.DangerousGetHandle();
            info.SerialNumber.cbData = (uint)serialNumber.Length;

            return info;
        }

        protected override void Dispose(bool disposing)
        {
            // Either handle is still null if MarshalStructure was never called.
            if (this.issuerPtr != null)
            {
                this.issuerPtr.Dispose();
            }
            if (this.serialNumberPtr != null)
            {
                this.serialNumberPtr.Dispose();
            }
        }
    }
}
