/*
 * Builds a product information record for the product kind that a subclass supplies through
 * ProductType and writes it to the pipeline; installation state, version and install date all come
 * from one MsiManager created for that kind.
 */
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Instance
{
    /// <summary>Команда PowerShell, определяющая общие методы обработки вызова команд</summary>
    public class GetProductInfoBaseCmd : PSCmdletBase
    {
        /// <summary>Класс asui-сервиса</summary>
        protected virtual MsiManager.ProductType ProductType { get; }

        /// <summary>Метод обработки вызова команды</summary>
        protected override void ProcessRecordOverride()
        {
            // ProductType is read here and again below, so a subclass override must return the
            // same kind each time; without an override the getter yields the enum's default value.
            MsiManager mm = new MsiManager(ProductType);

            WriteObject(new ProductInfo()
            {
                IsInstalled = mm.IsInstalled,
                Version = mm.Version,
                ProductType = ProductType,
                InstallDate = mm.InstallDate
            });
        }
    }
}
