using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Operations.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Operations
{
    /// <summary>Команда PowerShell, предназначенная для обновления структуры базы данных хранилища операций asui-сервиса</summary>
    /// <remarks>
    /// <para>隠</para>
    /// <para type="description">
    /// Командлет обновляет структуру базы данных хранилища операций asui-сервиса, переданный посредством параметра
    /// в командной строке/конвейере. Обновление выполняется, если версия базы данных и программного интерфейса asui-сервиса не совпадают.
    /// </para>
    /// </remarks>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; Update-DssOperationsStore -Verbose</code>
    ///   <para>隠</para>
    ///   <para>Данная команда обновляет структуру базы данных asui-сервиса текущего экземпляра.</para>
    /// </example>
    public abstract class UpdateDssOperationStoreCmd : DssOperationStoreBaseCmd
    {
        /// <summary>Метод обработки вызова команды</summary>
        /// <param name="operationsInstanceManager">Менеджер хранилища операций asui-сервиса</param>
        protected override void ProcessRecordCore(EfOperationsInstanceManager operationsInstanceManager)
        {
            // All version checks and schema changes happen inside UpdateInstance; this command
            // only supplies the connection prepared by the base class.
            operationsInstanceManager.UpdateInstance();
        }
    }
}
