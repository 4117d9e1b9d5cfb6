using System.IO;

namespace NortaVio.DSS.SignatureServer.Models
{
    /// <summary>
    /// Запрос, данные которого могут передаваться потоком.
    /// </summary>
    public interface IStreamedContent
    {
        /// <summary>
        /// Поток с данными документа.
        /// </summary>
        Stream ContentStream { get; set; }
    }
}
