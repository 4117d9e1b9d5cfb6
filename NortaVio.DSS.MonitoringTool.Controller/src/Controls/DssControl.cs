/*
 * Editor for a DSS test container. It builds one labelled text box for each entry in Params on a
 * tab placed first, loads those values from the container's parameters and writes them back. Any
 * edit reports the parameters as changed to the base control. Loading unprotects the test user's
 * password through MonitoringHelper and saving protects it again, so the stored value differs from
 * what the box shows. The container reports the Dss licence, the Dss test set and the display name
 * "DSS".
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    /// <summary>
    /// Экземпляр тестирования DSS: адреса и имена служб Сервиса Подписи и Центра Идентификации,
    /// тестовый пользователь. Ключи параметров те же, что пишет мигратор конфигурации.
    /// </summary>
    public class DssControl : TestContainerControlBase
    {
        /// <summary>
        /// Параметр контейнера и его подпись на форме
        /// </summary>
        private static readonly KeyValuePair<string, string>[] Params =
        {
            new KeyValuePair<string, string>("DssHostName", "Имя узла DSS"),
            new KeyValuePair<string, string>("SsDisplayName", "Имя Сервиса Подписи (в адресе)"),
            new KeyValuePair<string, string>("StsDisplayName", "Имя Центра Идентификации (в адресе)"),
            new KeyValuePair<string, string>("FrontendDisplayName", "Имя Frontend (в адресе)"),
            new KeyValuePair<string, string>("SsServiceName", "Служба Сервиса Подписи"),
            new KeyValuePair<string, string>("StsServiceName", "Служба Центра Идентификации"),
            new KeyValuePair<string, string>("AppliesTo", "AppliesTo"),
            new KeyValuePair<string, string>("SsEndpoint", "Точка доступа Сервиса Подписи"),
            new KeyValuePair<string, string>("StsEndpoint", "Точка доступа Центра Идентификации"),
            new KeyValuePair<string, string>("TestUserName", "Тестовый пользователь"),
            new KeyValuePair<string, string>("TestUserPassword", "Пароль тестового пользователя"),
        };

        /// <summary>
        /// Must equal a key in Params; that key's box gets the masked text box and the protect and
        /// unprotect steps.
        /// </summary>
        private const string PasswordParam = "TestUserPassword";

        /// <summary>
        /// Keyed by parameter name and filled once in the constructor. Load and Save index it with
        /// every key of Params, so the keys must be unique, because Add throws on a duplicate.
        /// </summary>
        private readonly Dictionary<string, TextBox> textBoxes = new Dictionary<string, TextBox>();

        public DssControl()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            // The label column is fixed at 220 pixels; the text boxes take the rest of the width.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Each pass adds a label and then its box, so with two columns every parameter fills
            // one row, in Params order.
            foreach (var param in Params)
            {
                var textBox = new TextBox { Name = param.Key, Dock = DockStyle.Fill, UseSystemPasswordChar = param.Key == PasswordParam };
                // The handler also runs when loading assigns a different text to a box.
                textBox.TextChanged += (s, e) => this.UpdateParamsStatus(ParamStateEnum.Changed);
                this.textBoxes.Add(param.Key, textBox);
                table.Controls.Add(new Label { Text = param.Value, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(textBox);
            }

            var tab = new TabPage("Параметры DSS") { Padding = new Padding(3) };
            tab.Controls.Add(table);
            // Inserted at index 0 and selected, so the DSS parameters tab comes before any tabs
            // the base control already has and is shown first.
            this.mainTabControll.TabPages.Insert(0, tab);
            this.mainTabControll.SelectedIndex = 0;
        }

        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.Dss;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Dss;
        }

        public override string GetContainerDisplayName()
        {
            return "DSS";
        }

        public override Dictionary<string, string> GetDefaultConfig()
        {
            // Every key maps to an empty string. An empty password is never unprotected on load,
            // so this default loads cleanly.
            var config = new Dictionary<string, string>();
            foreach (var param in Params)
            {
                config[param.Key] = string.Empty;
            }

            return config;
        }

        protected override void LoadContainerConfiguration()
        {
            foreach (var param in Params)
            {
                // A missing key leaves value null, which shows as an empty box. An empty password
                // is shown as it is rather than unprotected.
                this.СonfigurationData.ContainerParams.TryGetValue(param.Key, out var value);
                this.textBoxes[param.Key].Text = param.Key == PasswordParam && !string.IsNullOrEmpty(value)
                    ? MonitoringHelper.UnprotectString(value)
                    : value ?? string.Empty;
            }
        }

        protected override void SaveContainerConfiguration()
        {
            // A copied container shares its parameters with the original (TestContainerConfiguration.Clone
            // is a shallow copy), so the saved values go to a dictionary of its own.
            this.СonfigurationData.ContainerParams = new Dictionary<string, string>(this.СonfigurationData.ContainerParams);
            // DssName has no text box; it always takes the node's name.
            this.СonfigurationData.ContainerParams["DssName"] = this.NodeName;
            foreach (var param in Params)
            {
                // Values are trimmed, so leading or trailing spaces, including those in the
                // password, are not stored.
                var value = this.textBoxes[param.Key].Text.Trim();
                // The password is kept protected for the machine, as the migrator writes it.
                this.СonfigurationData.ContainerParams[param.Key] = param.Key == PasswordParam ? MonitoringHelper.ProtectString(value) : value;
            }
        }
    }
}
