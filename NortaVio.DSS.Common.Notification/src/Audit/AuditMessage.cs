/*
 * Builds one audit record from a DSSTargetedMessage, with the properties mapped to table columns
 * through the data-annotation attributes. The constructor copies the message's parameters and then
 * reads them by name through the base indexer. Required values go through GetAuditParameter, which
 * throws when a value is null. Optional delegate values default to empty strings. The role name is
 * turned into a numeric id, and every parameter is also packed into ExtendedData as XML.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Newtonsoft.Json;

using NortaVio.DSS.Common.Notification.Managers;
using NortaVio.DSS.Common.Notification.Notify.Messages;
using NortaVio.DSS.Common.Utils.Messages;

namespace NortaVio.DSS.Common.Notification.Audit {
  public class AuditMessage : MessageBase {
    public AuditMessage(DSSTargetedMessage message) {
      // Parameters is copied from the incoming message before any of the base-indexer lookups
      // below.
      Parameters = message.Parameters;

      // Each required value is cast straight to its type, so a value stored with another type
      // raises InvalidCastException rather than DSSNotificationException.
      Level = (EventLevelEnum) GetAuditParameter("EventLevel");
      // The event code comes from the message's EventType, not from its parameters.
      EventId = (int)message.EventType;
      Source = (EventSourceEnum) GetAuditParameter("EventSource");
      SourceDetails = (string) GetAuditParameter("SourceDetails");
      UserId = (string) GetAuditParameter("UserID");
      Login = (string) GetAuditParameter("Login");
      Realm = (string) GetAuditParameter("Realm");
      // ExtendedData holds every parameter, including those already stored in their own columns.
      ExtendedData = GetExtendedData(message);
      Date = (DateTime) GetAuditParameter("Date");

      // Delegate values are optional: a null entry becomes an empty string instead of throwing.
      var da = base["DelegatedUserID"];
      DelegatedUserId = da == null ? string.Empty : (string) da;
      da = base["DelegateUserLogin"];
      DelegatedUserLogin = da == null ? string.Empty : (string) da;

      // A null or empty role maps to the id for "Users". A name that is not in the converter
      // aborts construction, so a role of "Users" and no role at all give the same RoleId.
      string role = (string)base["Role"];
      if (string.IsNullOrEmpty(role)) {
        RoleId = DssRoles.RoleToIdConverter["Users"];
      }
      else
      {
        int roleId;
        if (!DssRoles.RoleToIdConverter.TryGetValue(role, out roleId))
        {
          throw new InvalidOperationException("Встречена неизвестна роль: [" + role + "].");
        }
        RoleId = roleId;
      }

      // UniqueId is never filled from the message here and stays null.
      UniqueId = null;
    }

    /// <summary>
    /// Конструктор для JSON десериализации.
    /// </summary>
    [JsonConstructor]
    public AuditMessage() {}

    /// <summary>
    /// Уровень события.
    /// </summary>
    [Column("Level", TypeName = "varchar")]
    [MaxLength(10)]
    public EventLevelEnum Level { get; set; }

    /// <summary>
    /// Код события.
    /// </summary>
    [Column("Code", TypeName = "int")]
    public int EventId { get; set; }

    /// <summary>
    /// Название источника события.
    /// </summary>
    [Column("Source", TypeName = "varchar")]
    [MaxLength(50)]
    public EventSourceEnum Source { get; set; }

    /// <summary>
    /// Уникальный ID пользователя.
    /// </summary>
    [Column("UserID", TypeName = "varchar")]
    [MaxLength(50)]
    public string UserId { get; set; }

    /// <summary>
    /// Login пользователя.
    /// </summary>
    [Column("Login", TypeName = "varchar")]
    [MaxLength(50)]
    public string Login { get; set; }

    /// <summary>
    /// Realm.
    /// </summary>
    [Column("Realm", TypeName = "varchar")]
    [MaxLength(50)]
    public string Realm { get; set; }

    /// <summary>
    /// Дата и время события.
    /// </summary>
    public DateTime Date { get; set; }

    /// <summary>
    /// Дополнительные детали об источнике события.
    /// </summary>
    [NotMapped]
    public string SourceDetails { get; set; }

    /// <summary>
    /// Уникальный идентификатор пользователя, являющегося делегатом.
    /// </summary>
    [Column("DelegatedUserID", TypeName = "varchar")]
    [MaxLength(50)]
    public string DelegatedUserId { get; set; }

    /// <summary>
    /// Дополнительная информация, зависег от конкретного события.
    /// </summary>
    [Column("ExtendedData", TypeName = "xml")]
    public string ExtendedData { get; set; }

    /// <summary>
    /// Логин пользователя, которого представляет делагат.
    /// </summary>
    [Column("DelegatedUserLogin", TypeName = "varchar")]
    public string DelegatedUserLogin { get; set; }

    /// <summary>
    /// Уникальный идентификатор сообщения.
    /// </summary>
    [Column("UniqueId", TypeName = "varchar")]
    public string UniqueId { get; set; }

    /// <summary>
    /// Идентификатор роли пользователя.
    /// </summary>
    [Column("RoleId", TypeName = "int")]
    public int RoleId { get; set; }

    /// <summary>
    /// Returns the raw boxed value; only null is rejected, so an empty string passes.
    /// </summary>
    private object GetAuditParameter(string paramName) {
      var value = base[paramName];
      if (null == value)
        throw new DSSNotificationException("В сообщении аудита не задан параметр " + paramName);
      return value;
    }
      
    /// <summary>
    /// Each value is stored as its ToString() text, with null stored as an empty string, so types
    /// are lost in the XML. The writer is disposed before reading the builder so its buffered
    /// output is flushed. Writing into a StringBuilder makes the XML declaration name utf-16.
    /// </summary>
    private static string GetExtendedData(MessageBase message) {
      var parameters = new SerializableDictionary();
      foreach (var parameter in message.Parameters)
        parameters.Add(parameter.Key, parameter.Value?.ToString() ?? string.Empty);

      var xs = new XmlSerializer(typeof (SerializableDictionary));
      var sb = new StringBuilder();
      using (var writer = XmlWriter.Create(sb))
        xs.Serialize(writer, parameters);

      return sb.ToString();
    }
  }
}
