/*
 * Registers the snap-in with installation tools: the attribute marks the class for the installer
 * utility, and it inherits all its behaviour from the base class.
 */
using System.ComponentModel;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Controller
{
    [RunInstaller(true)]
    public class InstallUtilSupport : SnapInInstaller
    {
        public InstallUtilSupport()
        {

        }
    }
}
