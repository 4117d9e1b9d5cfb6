/*
 * Concrete bootstrapper application registered by the assembly attribute; it supplies the prepare
 * handler and main window and maps package IDs to display names.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using NortaVio.DSS.Bootstrapper.Common;
using NortaVio.DSS.Bootstrapper.HmWixBA.Constants;
using NortaVio.DSS.Bootstrapper.HmWixBA.Handlers;
using NortaVio.DSS.Bootstrapper.HmWixBA.Pages;

[assembly: BootstrapperApplication(typeof(NortaVio.DSS.Bootstrapper.HmWixBA.HmWixBA))]

namespace NortaVio.DSS.Bootstrapper.HmWixBA
{
    /// <summary>
    /// Установщик Центра Мониторинга.
    /// </summary>
    public class HmWixBA : WixBA
    {
        public override string MapPackageID(string packageId)
        {
            string name;
            // An ID missing from PackageDisplayNameDictionary is returned unchanged.
            return PackageId.PackageDisplayNameDictionary.TryGetValue(packageId, out name) ? name : packageId;
        }

        /// <summary>
        /// Called by WixBA.Run before detection starts.
        /// </summary>
        protected override PrepareHandler CreatePrepareHandler()
        {
            return new HmPrepareHandler(this);
        }

        protected override MainView CreateMainView()
        {
            return new HmMainView(this);
        }
    }
}
