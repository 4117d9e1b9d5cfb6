using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Тип шифрования документа; значение передается сервису подписи как есть.
    /// </summary>
    [DataContract]
    public enum EncryptionType
    {
    }
}
