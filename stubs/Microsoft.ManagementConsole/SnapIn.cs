// Stand-in for Microsoft.ManagementConsole.SnapIn, SnapInSettingsAttribute, SnapInInstaller, SnapInImageList,
// FormView's control hosting and Advanced.Console / MessageBoxParameters (MMC 3.0).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("mmc")]
[assembly: InternalsVisibleTo("NortaVio.DSS.MonitoringTool.Controller.Tests")]

namespace Microsoft.ManagementConsole
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        public SnapInSettingsAttribute(string guid) { Guid = guid; }

        public string Guid { get; }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// This stub's installer is empty, while MMC 3.0's SnapInInstaller registers the snap-ins of
    /// its assembly with MMC when it is installed.
    /// </summary>
    public class SnapInInstaller : System.Configuration.Install.Installer { }

    public sealed class SnapInImageList
    {
        internal List<Icon> Icons { get; } = new List<Icon>();

        public void Add(Icon icon) => Icons.Add(icon);
    }

    public abstract class SnapIn
    {
        internal static SnapIn Current { get; private set; }

        protected SnapIn() { Current = this; }

        public ScopeNode RootNode { get; set; }

        public SnapInImageList SmallImages { get; } = new SnapInImageList();

        public SnapInImageList LargeImages { get; } = new SnapInImageList();

        public Advanced.Console Console { get; } = new Advanced.Console();
    }

    public partial class FormView
    {
        internal FormViewDescription Description { get; set; }

        public Control Control { get; private set; }

        /// <summary>Creates the ControlType control and hands it the view, as MMC does before showing it.</summary>
        protected virtual void OnInitialize(AsyncStatus status)
        {
            Control = (Control)Activator.CreateInstance(Description.ControlType, true);
            (Control as IFormViewControl)?.Initialize(this);
        }

        internal void DoInitialize() => OnInitialize(new AsyncStatus());
    }
}

namespace Microsoft.ManagementConsole.Advanced
{
    public sealed class MessageBoxParameters
    {
        public string Text { get; set; }

        public string Caption { get; set; }

        public MessageBoxButtons Buttons { get; set; }

        public MessageBoxIcon Icon { get; set; }
    }

    public sealed class Console
    {
        /// <summary>The host's main window: owner of the modal dialogs.</summary>
        internal IWin32Window Owner { get; set; }

        public DialogResult ShowDialog(Form form) => form.ShowDialog(Owner);

        public DialogResult ShowDialog(MessageBoxParameters parameters) =>
            MessageBox.Show(Owner, parameters.Text, parameters.Caption, parameters.Buttons, parameters.Icon);
    }
}
