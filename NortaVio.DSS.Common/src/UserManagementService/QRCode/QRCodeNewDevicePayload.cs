using System.Collections.Generic;

namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// Полезные данные QR-кода для нового устройства (NewDev.json)
    /// </summary>
    public class QRCodeNewDevicePayload
    {
        /// <summary>
        /// Two free-form string maps. Nothing here checks that they share keys.
        /// </summary>
        public Dictionary<string, string> keys { get; set; }
        public Dictionary<string, string> values { get; set; }
    }
}
