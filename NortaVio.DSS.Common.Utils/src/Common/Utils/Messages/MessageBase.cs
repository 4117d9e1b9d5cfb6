using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Messages
{
    /// <summary>
    /// Базовое сообщение: текст и именованные параметры.
    /// </summary>
    public abstract class MessageBase
    {
        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Параметры сообщения.
        /// </summary>
        public IDictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// Возвращает значение параметра или null, если параметра нет.
        /// </summary>
        public object this[string name] => Parameters != null && Parameters.TryGetValue(name, out object value) ? value : null;

        /// <summary>
        /// Устанавливает значение параметра.
        /// </summary>
        protected void SetParameter(string name, object value)
        {
            Parameters[name] = value;
        }
    }

    /// <summary>
    /// Имена общих параметров сообщений.
    /// </summary>
    public static class MessageParameters
    {
        public const string CmdletName = "CmdletName";

        public const string Operation = "Operation";
    }
}
