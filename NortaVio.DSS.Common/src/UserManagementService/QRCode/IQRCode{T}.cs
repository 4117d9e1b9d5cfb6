namespace NortaVio.DSS.Common.UserManagementService.QRCode
{
    /// <summary>
    /// Объект QR-кода
    /// </summary>
    public class IQRCode<T> : IQRCode where T : class
    {
        /// <summary>
        /// Тип данных в объекте <typeparamref name="T"/>
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// Версия объекта
        /// </summary>
        public int version { get; set; } = 1;
        /// <summary>
        /// Данные объекта
        /// </summary>
        public T data { get; set; }
    }


}
