/*
 * Provides a base editor for tests without parameters. LoadData fills the read-only description
 * from GetFriendlyDescription, marks the status as loaded and shows the display name. There is no
 * input or save path.
 */
using System.ComponentModel;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
	/// <summary>
	///     Базовый класс для теста, не требующего специального отображения, загрузки и сохранения параметров
	/// </summary>
	[TypeDescriptionProvider(typeof (TestBase.AbstractControlDescriptionProvider<NoParamsTestBase, UserControl>))]
	public abstract partial class NoParamsTestBase : TestBase
	{
		protected NoParamsTestBase(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {
		}

		/// <summary>
		/// Builds the controls LoadData writes to. The configuration constructor does not create
		/// them.
		/// </summary>
		protected NoParamsTestBase () {
			InitializeComponent();
		}

		/// <summary>
		/// Returns empty by default, leaving the description box blank unless a subclass overrides
		/// it.
		/// </summary>
		public virtual string GetFriendlyDescription() {
			return string.Empty;
		}


		/// <summary>
		///     Загрузить данные теста.
		/// </summary>
		public override void LoadData () {
			testDescriptionTextBox.Text = GetFriendlyDescription();
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			testTypeLabel.Text = GetTestDisplayName();
		}
	}
}
