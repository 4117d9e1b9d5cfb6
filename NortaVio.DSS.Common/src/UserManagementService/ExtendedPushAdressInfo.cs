namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Информация об расширенная информация объекта PUSH-адреса. Необходима для методов мобиного приложения.
    /// </summary>
    public class ExtendedPushAdressInfo
    {
        /// <summary>
        /// Связанный с push-адресом SecurityToken из DS_MYDSS_DEVICES.
        /// </summary>
        public string SecurityToken { get; set; }

        /// <summary>
        /// Идентификатор устройства из DS_MYDSS_DEVICES.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Идентификатор приложения для которого зарегестрирован push-адрес из DS_MYDSS_DEVICES.
        /// </summary>
        public string ClientId { get; set; }
    }
}
