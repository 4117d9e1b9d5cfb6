using System.Linq;
using System.Threading.Tasks;
using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer
{
    /// <summary>
    /// Предоставляет интерфейс для описания хранилища правил
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public interface IProcessingRuleStore : System.IDisposable
    {
        /// <summary>
        /// Gets the processing rules.
        /// </summary>
        /// <value>
        /// Коллекция правил.
        /// </value>
        IQueryable<ProcessingRule> ProcessingRules { get; }

        /// <summary>
        /// Создает правило.
        /// </summary>
        /// <param name="rule">Правило.</param>
        void Create(ProcessingRule rule);

        /// <summary>
        /// Создает правило.
        /// </summary>
        /// <param name="rule">Правило.</param>
        Task CreateAsync(ProcessingRule rule);

        /// <summary>
        /// Поиск правила по идентификатору.
        /// </summary>
        /// <param name="ruleId">Идентификатор правила.</param>
        /// <returns>Правило, если найдено иначе null.</returns>
        ProcessingRule FindById(int ruleId);

        /// <summary>
        /// Поиск правила по идентификатору.
        /// </summary>
        /// <param name="ruleId">Идентификатор правила.</param>
        /// <returns>Правило, если найдено иначе null.</returns>
        Task<ProcessingRule> FindByIdAsync(int ruleId);

        /// <summary>
        /// Удаляет правило с заданным идентификатором.
        /// </summary>
        /// <param name="ruleId">Идентификатор правила.</param>
        void Delete(int ruleId);

        /// <summary>
        /// Удаляет правило с заданным идентификатором.
        /// </summary>
        /// <param name="ruleId">Идентификатор правила.</param>
        Task DeleteAsync(int ruleId);

        /// <summary>
        /// Обновляет правило.
        /// </summary>
        /// <param name="rule">Правило.</param>
        void Update(ProcessingRule rule);

        /// <summary>
        /// Обновляет правило.
        /// </summary>
        /// <param name="rule">Правило.</param>
        Task UpdateAsync(ProcessingRule rule);
    }
}
