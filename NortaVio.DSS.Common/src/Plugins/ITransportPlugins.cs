using System.Collections.Generic;
using System.Data;

namespace NortaVio.DSS.Common.Plugins
{
    /// <summary>
    /// Транспортный плагин отправки SMS-сообщений.
    /// </summary>
    public interface ISmsPlugin : IDSSPlugin
    {
        void SendSms(string text, string phone);
    }

    /// <summary>
    /// Транспортный плагин отправки электронной почты.
    /// </summary>
    public interface IEmailPlugin : IDSSPlugin
    {
        void SendEmail(string to, string body, object options);

        void SendEmailWithAttachment(string to, string body, List<AttachmentDescription> attachments, object options);
    }

    /// <summary>
    /// Транспортный плагин сохранения записей аудита.
    /// </summary>
    public interface IAuditPlugin : IDSSPlugin
    {
        void Send(DataTable auditRecords);
    }
}
