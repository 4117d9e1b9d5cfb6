namespace NortaVio.DSS.Identity;

/// <summary>
/// Storage record for one serialized grant; Value holds the token JSON and Type tells which store
/// wrote it.
/// </summary>
public class PersistedGrant
{
    /// <summary>
    /// Ключ
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Дата создания
    /// </summary>
    public long CreationTime { get; set; }

    /// <summary>
    /// Id пользователя
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// Id клиенета
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    /// Срок действия
    /// </summary>
    public long? ExpiresAt { get; set; }

    /// <summary>
    /// Тип
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Значение
    /// </summary>
    public string Value { get; set; }
}
