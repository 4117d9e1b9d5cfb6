using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Utils.License
{
    /// <summary>
    /// Envelope pairing the payload with its signature; DataVersion defaults to 1 when not set.
    /// </summary>
    public class MyDssAdvancedLicenseSignedData
    {
        /// <summary>
        /// Версия данных.
        /// </summary>
        public  int DataVersion { get; set; } = 1;

        /// <summary>
        /// Полезное содержимое (payload)
        /// </summary>
        public MyDssAdvancedLicenseData Data { get; set; }

        /// <summary>
        /// Подпись <see cref="Data"/>
        /// </summary>
        public byte[] Signature { get; set; }
    }
}
