using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Plugins
{
    public class AttachmentDescription
    {
        /// <summary>
        /// контент вложения в формате Base64
        /// </summary>
        public string ContentBase64 { get; set; }
        /// <summary>
        /// Название / имя вложения
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип вложения (тип MIME) - например - text/plain
        /// </summary>
        public string ContentType { get; set; }
    }

    public class PushPayload
    {
        /// <summary>
        /// Произвольные данные для выполнения команды оповещения
        /// </summary>
        public Object Payload;

        /// <summary>
        /// Номер запроса оповещения. Добавляется автоматически для отслеживания набора запросов оповещения определенной транзакции
        /// Используется внутри ПО ДСС и плагинов. 
        /// </summary>
        public int PushIdLocal;

        public Object Payload2;
    }

    /// <summary>
    /// Parameters is a public field that nothing here initializes, so it may be null.
    /// </summary>
    public class VerifyCertificateArgs
    {
        public IDictionary<string, string> Parameters;
    }

    public class DssConvertArgs
    {
        public bool CanProceed;
        public OutputFormat Format;
        public System.Exception ConverterException;
        public IDictionary<string, string> Parameters;
    }

    
	/// <summary>
	/// Adds no state of its own, and both constructors forward to Exception. Only the type tells it
	/// apart in catch clauses.
	/// </summary>
	public class SmsException : Exception
    {
        public SmsException(string message) : base(message)
		{
        }

        public SmsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
