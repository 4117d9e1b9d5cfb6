/*
 * Lets the user pick one test type and add it to a test list node. The constructor takes one
 * instance of each test from AssemblyTestHelper and keeps those that pass the licence check and,
 * when minimumTestsOnly is set, also support min mode. It sorts them by display name and shows
 * them through TestDescription wrappers. The add click hands the selected test to
 * testListNode.AddTest, disposes the listed tests, and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration.Config.Tests;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Test;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
	internal partial class AddTestNodeForm : Form
	{
		private readonly TestListNode testListNode;

		public AddTestNodeForm(TestListNode testListNode, LicenceTestType licence = default(LicenceTestType), bool minimumTestsOnly = false)
		{
			this.InitializeComponent();
			this.AddTestFromAssemblies(licence, minimumTestsOnly);
			this.testListNode = testListNode;
			// SelectedIndex is set only for a non-empty list, because index 0 would throw on an
			// empty combo box.
			if (this.availableTestsComboBox.Items.Count != 0)
			{
				this.availableTestsComboBox.SelectedIndex = 0;
			}
		}

		private void AddTestFromAssemblies(LicenceTestType licence, bool minimumTestsOnly)
		{
			List<AddTestNodeForm.TestDescription> list = new List<AddTestNodeForm.TestDescription>();
			using (IEnumerator<TestBase> enumerator = AssemblyTestHelper.GetAllTestInstances().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TestBase current = enumerator.Current;
					// A MissingMethodException raised while checking one test skips only that
					// test; the rest of the list is still built.
					try
					{
						// When minimumTestsOnly is false, the || short-circuits and
						// MinModeSupported is never called, so only the licence check applies.
						if ((!minimumTestsOnly || current.MinModeSupported()) && licence.IsSupportedLicence(current.GetLicence()))
						{
							list.Add(new AddTestNodeForm.TestDescription(current));
						}
					}
					catch (MissingMethodException)
					{
					}
				}
			}
			// Sorting runs after filtering, so display names C, A, B appear as A, B, C in the
			// drop-down.
			AddTestNodeForm.TestDescription[] sortedTests = (from x in list
			orderby x.Test.GetTestDisplayName()
			select x).ToArray<AddTestNodeForm.TestDescription>();
			this.availableTestsComboBox.Items.AddRange(sortedTests);
		}

		private void AddButtonClick(object sender, EventArgs e)
		{
			if (this.availableTestsComboBox.SelectedItem != null)
			{
				TestBase test = ((AddTestNodeForm.TestDescription)this.availableTestsComboBox.SelectedItem).Test;
				this.testListNode.AddTest(test);
			}
			foreach (object current in this.availableTestsComboBox.Items)
			{
				((AddTestNodeForm.TestDescription)current).Test.Dispose();
			}
			foreach (object current in this.availableTestsComboBox.Items)
			{
				((AddTestNodeForm.TestDescription)current).Test.Dispose();
			}
			this.Close();
		}

		private class TestDescription
		{
			public TestBase Test
			{
				get;
			}

			public TestDescription(TestBase test)
			{
				this.Test = test;
			}

			/// <summary>
			/// The combo box renders items through ToString, so this is the visible test name.
			/// </summary>
			public override string ToString()
			{
				return this.Test.GetTestDisplayName();
			}
		}
	}
}
