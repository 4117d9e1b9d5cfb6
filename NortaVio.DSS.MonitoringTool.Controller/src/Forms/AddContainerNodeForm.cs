/*
 * Lets the user pick one test container type and add it to a container list node. The constructor
 * fills a drop-down with one instance of each container that AssemblyContainerHelper returns and
 * the given licence supports, wrapping each in a ContainerDescription so the list shows its
 * display name. On the add click the selected instance goes to containerListNode.AddContainer,
 * every listed instance is disposed, and the form closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration.Config.Containers;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using NortaVio.DSS.MonitoringTool.Tester.Container;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
	internal partial class AddContainerNodeForm : Form
	{
		private readonly TestContainerListNode containerListNode;

		public AddContainerNodeForm(TestContainerListNode containerListNode, LicenceTestType licence = default(LicenceTestType))
		{
			this.InitializeComponent();
			this.AddContainerFromAssemblies(licence);
			this.containerListNode = containerListNode;
			// The first item is selected only when the list is non-empty, because setting
			// SelectedIndex to 0 on an empty combo box throws.
			if (this.availableTestsComboBox.Items.Count != 0)
			{
				this.availableTestsComboBox.SelectedIndex = 0;
			}
		}

		private void AddContainerFromAssemblies(LicenceTestType licence)
		{
			foreach (TestContainerControlBase current in AssemblyContainerHelper.GetAllContainerInstances())
			{
				// A container is offered only when IsSupportedLicence, called on the licence
				// passed in, accepts the container's own licence.
				if (licence.IsSupportedLicence(current.GetLicence()))
				{
					this.availableTestsComboBox.Items.Add(new AddContainerNodeForm.ContainerDescription(current));
				}
			}
		}

		private void AddButtonClick(object sender, EventArgs e)
		{
			// With an empty list SelectedItem is null, so nothing is added, but the form still
			// closes.
			if (this.availableTestsComboBox.SelectedItem != null)
			{
				TestContainerControlBase container = ((AddContainerNodeForm.ContainerDescription)this.availableTestsComboBox.SelectedItem).Container;
				this.containerListNode.AddContainer(container);
			}
			foreach (object current in this.availableTestsComboBox.Items)
			{
				((AddContainerNodeForm.ContainerDescription)current).Container.Dispose();
			}
			this.Close();
		}

		private class ContainerDescription
		{
			public TestContainerControlBase Container
			{
				get;
			}

			public ContainerDescription(TestContainerControlBase container)
			{
				this.Container = container;
			}

			/// <summary>
			/// The combo box calls ToString to render each item, so this supplies the text the user
			/// sees.
			/// </summary>
			public override string ToString()
			{
				return this.Container.GetContainerDisplayName();
			}
		}
	}
}
