using System.Management.Automation;

using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Operations.Configuration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Operations
{
    /// <summary>Команда PowerShell, предназначенная для отключения хранилища операций asui-сервиса</summary>
    /// <remarks>
    /// <para>隠</para>
    /// <para type="description">
    /// Отключает текущее хранилище операций asui-сервиса. Изменения записываются во внутренние конфигурационные файлы, ответственные за доступ к хранилищу.
    /// </para>
    /// </remarks>
    /// <example>
    ///   <para>隠</para>
    ///   <code>PS C:/&gt; Disconnect-DssOperationsStore</code>
    ///   <para>隠</para>
    ///   <para>Данная команда отключает текущее хранилище операций asui-сервиса.</para>
    /// </example>
    public abstract class DisconnectDssOperationsStore : DssOperationStoreBaseCmd
    {
        /// <summary>Флаг, отвечающий за удаление базы данных экземпляра сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Флаг, отвечающий за удаление базы данных экземпляра сервиса")]
        public SwitchParameter DeleteDB { get; set; }

        /// <summary>Флаг, отвечающий за принудительное удаление базы данных экземпляра сервиса</summary>
        [Parameter(Mandatory = false,
                   HelpMessage = "Флаг, отвечающий за принудительное удаление базы данных экземпляра сервиса")]
        public SwitchParameter ForceDeleteDB { get; set; }

        /// <summary>Метод обработки вызова команды</summary>
        /// <param name="operationsInstanceManager">Менеджер хранилища операций asui-сервиса</param>
        protected override void ProcessRecordCore(EfOperationsInstanceManager operationsInstanceManager)
        {
            // The flags must be set before RemoveInstance, which is the call that reads them.
            operationsInstanceManager.ForceDeleteDatabase = ForceDeleteDB;
            operationsInstanceManager.DropDB = DeleteDB;

            operationsInstanceManager.RemoveInstance();
            // Local service settings are cleared only after RemoveInstance returns, so an
            // exception there leaves them in place.
            CleanupServiceProperties();

            // Warnings are reported only after removal and cleanup have both finished, so they do
            // not stop the command.
            if (operationsInstanceManager.Warnings.Count > 0)
            {
                foreach (string warning in operationsInstanceManager.Warnings)
                {
                    WriteWarning(warning);
                }
            }
        }

        /// <summary>Очистка внутренних конфигурационных параметров службы</summary>
        protected abstract void CleanupServiceProperties();
    }
}
