/*
 * Pairs a message template with the event description it belongs to, along with its destination,
 * recipient and scope. Both constructors lead to the FormatterTemplate one. The
 * NotificationTemplate overload first copies its fields into a FormatterTemplate, so the null
 * checks and the event-ID check run once for both paths. After construction, the template text
 * changes only through SetTempalte, which checks the placeholders before storing the new text.
 */
using NortaVio.DSS.Common.Notification.Entities;
using NortaVio.DSS.Common.Notification.Enums;
using NortaVio.DSS.Common.Notification.Properties;
using System;
using System.Text.RegularExpressions;

namespace NortaVio.DSS.Common.Notification.Data
{
    public class FormatterTemplateDescription
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public FormatterTemplateDescription(FormatterTemplate entity, EventDescription eventDescription)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (eventDescription == null)
            {
                throw new ArgumentNullException("eventDescription");
            }
            // A template must belong to the event passed in; for example, a template with EventID
            // 12 paired with a description whose ID is 15 throws.
            if (entity.EventID != eventDescription.ID)
            {
                throw new DSSNotificationException(
                    string.Format(Resources.ErrMsgInvalidEventIdForTemplate, entity.EventID, eventDescription.ID));
            }

            ID = entity.ID;
            Event = eventDescription;
            // The initial text is stored without calling ValidateTemplate.
            Template = entity.Template;
            Destination = (DestinationTypeEnum)entity.Destination;
            Recipient = (RecipientTypeEnum)entity.Recipient;
            ScopeId = entity.ScopeId;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public FormatterTemplateDescription(NotificationTemplate entity, EventDescription eventDescription)
            : this(entity == null ? null : new FormatterTemplate
            {
                ID = entity.Id, Template = entity.Template, EventID = entity.EventId,
                Recipient = entity.Recipient, Destination = entity.Destination, ScopeId = entity.ScopeId
            }, eventDescription)
        {
        }

        /// <summary>
        /// Id шаблона
        /// </summary>
        public int ID { get; }
        
        /// <summary>
        /// Описание события
        /// </summary>
        public EventDescription Event { get; }

        /// <summary>
        /// Шаблон
        /// </summary>
        public string Template { get; private set; }

        /// <summary>
        /// Назначение сообщения
        /// </summary>
        public DestinationTypeEnum Destination { get; }
        
        /// <summary>
        /// Получатель сообщения
        /// </summary>
        public RecipientTypeEnum Recipient { get; }

        /// <summary>
        /// Идентификатор области
        /// </summary>
        public int? ScopeId { get; }

        /// <summary>
        /// Установка нового шаблона
        /// </summary>
        public void SetTempalte(string newTemplate)
        {
            // Validation comes first, so a rejected template leaves the previous text in place.
            ValidateTemplate(newTemplate);
            Template = newTemplate;
        }

        /// <summary>
        /// Проверка шаблона на корректность заполнения
        /// </summary>
        public void ValidateTemplate(string newTemplate)
        {
            if (string.IsNullOrEmpty(newTemplate))
            {
                throw new ArgumentNullException("newTemplate");
            }

            // The non-greedy match takes each placeholder from an opening brace to the first
            // closing brace; group 2 holds the text between them.
            var regex = new Regex(@"(\{)(.*?)(\})");
            
            foreach (Match match in regex.Matches(newTemplate))
            {
                // Example: {0:login} splits into 0 and login and passes. {1:login} fails because
                // the index is not 0. {0}, {} and {0:a:b} fail on the part count. An opening brace
                // with no closing brace is not matched and is not checked.
                var parts = match.Groups[2].Value.Split(':');
                if (parts.Length != 2)
                {
                    throw new DSSNotificationException(
                        string.Format(Resources.ErrMsgInvalidTemplateParamFormat, match.Groups[2].Value));
                }
                if (parts[0] != "0")
                {
                    throw new DSSNotificationException(
                        string.Format(Resources.ErrMsgInvalidTemplateParamFormat, match.Groups[2].Value));
                }
            }
        }
    }
}
