using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer
{
    /// <summary>
    /// Предоставляет интерфейс для описания хранилища шаблонов
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface IProcessingTemplateStore : System.IDisposable
    {
        /// <summary>
        /// Gets the processing templates.
        /// </summary>
        /// <value>
        /// Коллекция шаблонов.
        /// </value>
        IQueryable<ProcessingTemplate> ProcessingTemplates { get; }

        /// <summary>
        /// Создает шаблон.
        /// </summary>
        /// <param name="template">Шаблон.</param>
        void Create(ProcessingTemplate template);

        /// <summary>
        /// Создает шаблон.
        /// </summary>
        /// <param name="template">Шаблон.</param>
        Task CreateAsync(ProcessingTemplate template);

        /// <summary>
        /// Поиск шаблона по идентификатору.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона.</param>
        /// <returns>Шаблон, если найден иначе null.</returns>
        ProcessingTemplate FindById(int templateId);

        /// <summary>
        /// Поиск шаблона по идентификатору.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона.</param>
        /// <returns>Шаблон, если найден иначе null.</returns>
        Task<ProcessingTemplate> FindByIdAsync(int templateId);

        /// <summary>
        /// Удаляет шаблон с заданным идентификатором.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона.</param>
        void Delete(int templateId);

        /// <summary>
        /// Удаляет шаблон с заданным идентификатором.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона.</param>
        Task DeleteAsync(int templateId);

        /// <summary>
        /// Обновляет шаблон.
        /// </summary>
        /// <param name="template">Шаблон.</param>
        void Update(ProcessingTemplate template);

        /// <summary>
        /// Обновляет шаблон.
        /// </summary>
        /// <param name="template">Шаблон.</param>
        Task UpdateAsync(ProcessingTemplate template);
    }
}
