using System.IO;

namespace NortaVio.DSS.Common.Plugins
{
    /// <summary>
    /// Плагин конвертации документов. Признак успеха и ошибка передаются через <see cref="DssConvertArgs"/>.
    /// </summary>
    public interface IDSSDocumentConverter
    {
        byte[] Convert(byte[] documentContent, ref DssConvertArgs args);

        Stream Convert(Stream documentContent, ref DssConvertArgs args);
    }

    /// <summary>
    /// Плагин обработки входных данных для генерации ключей сим-карт.
    /// </summary>
    public interface ISimAuthInputProcessor : IDSSDocumentConverter
    {
    }

    /// <summary>
    /// Плагин генерации ключей сим-карт.
    /// </summary>
    public interface ISimAuthKeyGenerator : IDSSDocumentConverter
    {
    }

    /// <summary>
    /// Плагин формирования выходных файлов для эмиссии сим-карт.
    /// </summary>
    public interface ISimAuthOutputProcessor : IDSSDocumentConverter
    {
    }
}
