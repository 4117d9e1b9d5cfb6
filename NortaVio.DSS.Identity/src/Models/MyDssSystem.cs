using System;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace NortaVio.DSS.Identity.Models
{
    /// <summary>
    /// Класс, соответствующий текущему инстансу MyDss. Данные можно заполнить из конфига
    /// </summary>
    public class MyDssSystem
    {
        /// <summary>
        /// Builds an instance from configuration; parameters is JSON text whose keys are those in
        /// MyDssSystemParameters.
        /// </summary>
        public MyDssSystem(string id, string displayName, string parameters)
        {
            // Id and DisplayName are required and never null after construction; only parameters
            // may be omitted.
            Id = id ?? throw new ArgumentNullException(nameof(id));
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));

            // Null or "" gives an empty dictionary, so Parameters is never null in that case; any
            // other text must be a flat JSON object of string values, else JsonConvert throws, and
            // the literal "null" yields a null dictionary.
            if (string.IsNullOrEmpty(parameters))
                Parameters = new Dictionary<string, string>();
            else
                Parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(parameters);
        }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Отображаемое имя.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Параметры системы, например, сетевые адреса.
        /// Для доступа к параметрам использовать статический класс <see cref="NortaVio.DSS.Identity.Models.MyDssSystemParameters"/> 
        /// </summary>
        public Dictionary<string, string> Parameters { get; private set; }
    }

    /// <summary>
    /// Параметры системы, к которым есть доступ по ключу из <see cref="NortaVio.DSS.Identity.Models.MyDssSystem" />
    /// </summary>
    public static class MyDssSystemParameters
    {
        /// <summary>
        /// Сетевой адрес MyDss.
        /// </summary>
        public const string MyDssAddress = nameof(MyDssAddress);

        /// <summary>
        /// Адрес сервиса отправки и получения сообщений.
        /// </summary>
        public const string ExternalPushServiceUrl = nameof(ExternalPushServiceUrl);
        
        /// <summary>
        /// Признак, отправлять ли сообщения во внешний Push-сервис.
        /// </summary>
        public const string EnablePushService = nameof(EnablePushService);
    }
}
