/*
 * Lets the user pick one formatter plugin and one SMS plugin from the lists supplied by the plugin
 * helper. The choice is handed back through the public Sms and Formatter fields. The ref arguments
 * are only read, to preselect the current plugins. If the window closes without Add, the fields
 * keep those initial values.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    /// <summary>
    /// Форма выбора плагинов.
    /// </summary>
    internal partial class SelectPluginsForm : Form
    {
        /// <summary>
        /// Имя плагина СМС.
        /// </summary>
        public string Sms;

        /// <summary>
        /// Имя плагина форматирования
        /// </summary>
        public string Formatter;

        public SelectPluginsForm(ref string formatter, ref string sms)
        {
            this.InitializeComponent();

            this.Formatter = formatter;
            this.Sms = sms;

            // The lists must be filled before the preselection below reads them. A saved name that
            // is not listed falls back to the first entry, and an empty list leaves nothing
            // selected.
            this.SetAllPluginsOfType();

            if (availableFormatterPlugInsComboBox.Items.Count != 0)
            {
                if (availableFormatterPlugInsComboBox.Items.Contains(Formatter))
                    availableFormatterPlugInsComboBox.SelectedItem = Formatter;
                else availableFormatterPlugInsComboBox.SelectedIndex = 0;
            }
            if (availableNotificationPluginsComboBox.Items.Count != 0)
            {
                if (availableNotificationPluginsComboBox.Items.Contains(Sms))
                    availableNotificationPluginsComboBox.SelectedItem = Sms;
                else availableNotificationPluginsComboBox.SelectedIndex = 0;
            }
        }

        private void AddButtonClick(object sender, EventArgs e)
        {
            // Both plugins are required, so the form stays open until each list has a selection.
            if (availableNotificationPluginsComboBox.SelectedItem == null || availableFormatterPlugInsComboBox.SelectedItem == null)
            {
                MessageBox.Show(this, "Необходимо выбрать плагин!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The fields are overwritten only here, with the text form of the selected items.
            Sms = availableNotificationPluginsComboBox.SelectedItem.ToString();
            Formatter = availableFormatterPlugInsComboBox.SelectedItem.ToString();
            Close();
        }

        private void SetAllPluginsOfType()
        {
            availableFormatterPlugInsComboBox.Items.AddRange(AssemblyDssPluginHelper.FormatterPluginList.ToArray());
            availableNotificationPluginsComboBox.Items.AddRange(AssemblyDssPluginHelper.SmsPluginList.ToArray());
        }
    }
}
