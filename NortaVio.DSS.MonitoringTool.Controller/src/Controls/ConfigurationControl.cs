/*
 * Provides the tabbed configuration panel of a Microsoft Management Console snap-in node for the
 * monitoring tool. Initialize stores the form view, and LoadData then reads the node's manager and
 * app-config manager into the main, web service, mail, SMS, log and licence tabs, ending in the
 * NotLoaded state. The change handlers set the state to Changedp, and UpdateParamsStatus shows
 * each state in the status label and the scope node icon. SaveButtonClick validates the fields,
 * writes them back into the mail, SMS, web service, mode and licence settings, saves the node
 * configuration and may reload the root node. The test mail and test SMS buttons send from the
 * saved configuration and refuse to run while the state is Changedp or NotFilled.
 */
namespace NortaVio.DSS.MonitoringTool.Controller.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Windows.Forms;
    using NortaVio.DSS.MonitoringTool.Configuration;
    using NortaVio.DSS.MonitoringTool.Configuration.Licence;
    using NortaVio.DSS.MonitoringTool.Controller.Actions;
    using NortaVio.DSS.MonitoringTool.Controller.Controls.Helpers;
    using NortaVio.DSS.MonitoringTool.Controller.Forms;
    using NortaVio.DSS.MonitoringTool.Controller.Nodes;
    using NortaVio.DSS.MonitoringTool.Tester;
    using NortaVio.DSS.MonitoringTool.Tester.Enums;
    using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
    using NortaVio.DSS.SmsProxy.Service.Configuration;
    using NortaVio.DSS.SmsProxy.Service.Sms;
    using Microsoft.ManagementConsole;

    /// <summary>
    /// Главная форма в панели редактирования конфигурации
    /// </summary>
    internal class ConfigurationControl : System.Windows.Forms.UserControl, ILoadable, IFormViewControl
    {
        #region Поля
        /// <summary>
        /// Состояние формы
        /// </summary>
        private ParamStateEnum paramState;

        /// <summary>
        /// Форма, в которую добавлен текущий контрол
        /// </summary>
        private FormView parentFormView;

        /// <summary>
        /// Соответствующая контролу нода
        /// </summary>
        private ConfigurationNode parentNode;

        /// <summary>
        /// Корневая нода
        /// </summary>
        private RootNode rootNode;

        /// <summary>
        /// Была ли изменена лицензия
        /// </summary>
        private bool isLicenceChanged;
        #endregion

        #region Элементы управления
        /// <summary>
        /// Holds the tooltip component, which is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Save requires a positive integer here whether or not mail is enabled. The value is
        /// stored as TestingDeltaMinutes.
        /// </summary>
        private System.Windows.Forms.TextBox testingDeltaTextBox;
        /// <summary>
        /// Save splits this text on ';', ',' and space, while the test mail splits it on ';' only.
        /// LoadData joins the stored addresses with "; ".
        /// </summary>
        private System.Windows.Forms.TextBox sendToTextBox;
        /// <summary>
        /// This must be a positive integer while mail is enabled. With mail disabled it is not
        /// checked, and text that does not parse leaves the stored try count unchanged.
        /// </summary>
        private System.Windows.Forms.TextBox mailTryCountTextBox;
        /// <summary>
        /// This host must be non-empty while mail is enabled. The test mail reads the saved host
        /// rather than this box.
        /// </summary>
        private System.Windows.Forms.TextBox smtpHostTextBox;
        /// <summary>
        /// This must be a positive integer while mail is enabled. Otherwise, text that does not
        /// parse keeps the stored port on save.
        /// </summary>
        private System.Windows.Forms.TextBox smtpPortTextBox;
        /// <summary>
        /// This box is editable only while the auth type is UserCreds and mail is enabled. Whenever
        /// it is disabled its text is cleared.
        /// </summary>
        private System.Windows.Forms.TextBox smtpUserNameTextBox;
        /// <summary>
        /// Masked with '*'. Its enabling and clearing follow the same rules as the user name box.
        /// </summary>
        private System.Windows.Forms.TextBox smtpUserPswdTextBox;
        /// <summary>
        /// Save stores this check state as SmtpEnableSsl, and the test mail applies the saved value
        /// to the SMTP client.
        /// </summary>
        private System.Windows.Forms.CheckBox smtpEnableSllCheckBox;
        private System.Windows.Forms.Button saveButton;
        /// <summary>
        /// This check box decides whether save runs the mail field checks. Its handler turns all
        /// mail-tab and log-tab controls on or off.
        /// </summary>
        private System.Windows.Forms.CheckBox enableMailCheckBox;
        /// <summary>
        /// UpdateParamsStatus sets the text: empty, saved, changed or not filled, according to the
        /// state.
        /// </summary>
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label testingDeltaLabel;
        private System.Windows.Forms.Label sendToLabel;
        private System.Windows.Forms.Label mailTryCountLabel;
        private System.Windows.Forms.Label smtpHostLabel;
        private System.Windows.Forms.Label smtpPortLabel;
        private System.Windows.Forms.Label smtpUserNameLabel;
        private System.Windows.Forms.Label smtpUserPswdLabel;
        /// <summary>
        /// LoadData fills this list with the three AuthType values. SelectedItem is typed object,
        /// so each == comparison against an AuthType member in this class is a reference
        /// comparison.
        /// </summary>
        private System.Windows.Forms.ComboBox authTypeComboBox;
        private System.Windows.Forms.Label authTypeLabel;
        private System.Windows.Forms.Label senderLabel;
        private System.Windows.Forms.TextBox senderTextBox;
        private System.Windows.Forms.Button testMailButton;
        private System.Windows.Forms.Label warningDeltaLabel;
        private System.Windows.Forms.TextBox warningDeltaTextBox;
        /// <summary>
        /// This list holds Hours, Days, Months and Years. Save casts the selected item to
        /// TimeScale.
        /// </summary>
        private System.Windows.Forms.ComboBox warningScaleComboBox;
        /// <summary>
        /// The check state is stored as EnableWebService. The address is validated only while it is
        /// checked.
        /// </summary>
        private System.Windows.Forms.CheckBox enableWebServiceCheckBox;
        private System.Windows.Forms.Label webServiceAddressLabel;
        /// <summary>
        /// No change handler is attached, so typing here does not mark the form as changed. Save
        /// stores the trimmed text.
        /// </summary>
        private System.Windows.Forms.TextBox webServiceAddressTextBox;
        /// <summary>
        /// This header is required while mail is enabled. The test mail prefixes the saved header
        /// to its subject.
        /// </summary>
        private System.Windows.Forms.TextBox smtpHeaderTextBox;
        private System.Windows.Forms.Label smtpHeaderLabel;
        /// <summary>
        /// Contains six pages: main, web service, mail, SMS, log monitoring and licence.
        /// </summary>
        private System.Windows.Forms.TabControl menuTabControl;
        private System.Windows.Forms.TabPage mainTabPage;
        private System.Windows.Forms.TabPage webServiceTabPage;
        private System.Windows.Forms.TabPage mailTabPage;
        private System.Windows.Forms.TabPage mailLogTabPage;
        /// <summary>
        /// Shown only while mail is disabled, in place of the active log controls.
        /// </summary>
        private System.Windows.Forms.TextBox WarningMailLogStabTextBox;
        private System.Windows.Forms.Label monitoringModeLabel;
        /// <summary>
        /// This list holds Default and Min. Save compares the selection with the root node's
        /// current mode to detect a change.
        /// </summary>
        private System.Windows.Forms.ComboBox monitoringModeComboBox;
        private System.Windows.Forms.Button deleteLogButton;
        private System.Windows.Forms.Button editLogButton;
        private System.Windows.Forms.Button addMonitoringLogButton;
        /// <summary>
        /// Each row holds a log name and its codes joined with "; ". Rows are sorted ascending and
        /// only one row can be selected at a time.
        /// </summary>
        private System.Windows.Forms.ListView logsListView;
        private System.Windows.Forms.ColumnHeader monitoringLogColumnHeader;
        private System.Windows.Forms.ColumnHeader monitoringLogExeptionColumnHeader1;
        private System.Windows.Forms.TabPage licenceTabPage;
        private System.Windows.Forms.Button deleteLicenceButton;
        /// <summary>
        /// Each row holds a key, a licence type description and an expiration string. Save reads
        /// back only the key column.
        /// </summary>
        private System.Windows.Forms.ListView LicenceListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button addLicenceButton;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        /// <summary>
        /// This button opens the template dialog for the root node without marking the form as
        /// changed.
        /// </summary>
        private System.Windows.Forms.Button LoadTemplateButton;
        private System.Windows.Forms.TabPage smsTabPage;
        private System.Windows.Forms.Button sendTestSmsButton;
        private System.Windows.Forms.Button deleteSmsParamButton;
        private System.Windows.Forms.Button editSmsParamButton;
        private System.Windows.Forms.Button addSmsParamButton;
        /// <summary>
        /// Rows are plugin setting names and values. Save serializes them into the first plugin's
        /// settings.
        /// </summary>
        private System.Windows.Forms.ListView smsSettingsListView;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button deleteSmsLogButton;
        private System.Windows.Forms.Button editSmsLogButton;
        private System.Windows.Forms.Button addSmsLogButton;
        /// <summary>
        /// Each row holds a log name, codes joined with "; " and a description. Several rows may
        /// share one log name.
        /// </summary>
        private System.Windows.Forms.ListView smsLogListView;
        private System.Windows.Forms.ColumnHeader monitoringLogs;
        private System.Windows.Forms.ColumnHeader smsEvents;
        /// <summary>
        /// Numbers are shown joined with "; ". Save and the test SMS split them on ';', ',' and
        /// space.
        /// </summary>
        private System.Windows.Forms.TextBox smsPhoneNumberTextBox;
        private System.Windows.Forms.Label smsPhoneNumberLabel;
        /// <summary>
        /// The designer starts this box checked, so loading false fires its handler and disables
        /// the SMS controls.
        /// </summary>
        private System.Windows.Forms.CheckBox enableSmsCheckBox;
        private System.Windows.Forms.Button selectPluginsButton;
        /// <summary>
        /// This box is read-only. It changes only through SelectPluginsButtonClick and is saved to
        /// PluginTypes[1].
        /// </summary>
        private System.Windows.Forms.TextBox formatPluginTextBox;
        /// <summary>
        /// This box is read-only. It changes only through SelectPluginsButtonClick and is saved to
        /// PluginTypes[0].
        /// </summary>
        private System.Windows.Forms.TextBox smsPlugInTextBox;
        private System.Windows.Forms.Label smsPluginLabel;
        private System.Windows.Forms.Label formatPluginLabel;
        private System.Windows.Forms.ColumnHeader smsDescriptions;
        /// <summary>
        /// Created with the components container, so Dispose releases it together with the
        /// container.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// This box is read-only and holds help text loaded from the control's resources.
        /// </summary>
        private System.Windows.Forms.TextBox restServiceHelpTextBox;
        /// <summary>
        /// Replaces the configuration file through ImportForm, then reloads and rewrites the root
        /// node's configuration.
        /// </summary>
        private System.Windows.Forms.Button ImportConfigurationButton;
        private System.Windows.Forms.Button exportConfigurationButton;
        /// <summary>
        /// A read-only box showing the unit, minutes, next to the heartbeat period.
        /// </summary>
        private System.Windows.Forms.TextBox heartBeatTextBoxStub;
        private System.Windows.Forms.Label heartBeatLabel;
        /// <summary>
        /// This box is optional. Empty text saves as null, and any other text must be a positive
        /// integer while mail is enabled.
        /// </summary>
        private System.Windows.Forms.TextBox heartBeatTextBox;
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConfigurationControl()
        {
            // Creates the controls and attaches the handlers. The designer's starting values, such
            // as the checked SMS box, are what LoadData's assignments are compared against when
            // deciding whether change events fire.
            this.InitializeComponent();
        }

        #region ILoadable implementation
        /// <summary>
        /// Основываясь на полученной форме производит инициализацию
        /// </summary>
        /// <param name="view">форма, в которую добавлен контрол</param>
        public void Initialize(FormView view)
        {
            // The stored view is what LoadData later reads the scope node from.
            this.parentFormView = view;
        }

        /// <summary>
        /// Производит загрузку данных из соответствующей ноды
        /// </summary>
        public void LoadData()
        {
            // Initialize must run first, because the scope node is read from the stored form view.
            this.parentNode = ((ConfigurationNode)this.parentFormView.ScopeNode);
            // The root node supplies the current monitoring mode shown below and is reloaded after
            // a confirmed restart.
            this.rootNode = ((RootNode)this.parentNode.SnapIn.RootNode);
            // The manager holds the mail, SMS, web service and testing-period settings read in the
            // rest of this method.
            var manager = this.parentNode.GetManager();

            this.senderTextBox.Text = manager.MailConfiguration.SmtpFrom;
            this.smtpHostTextBox.Text = manager.MailConfiguration.SmtpHost;
            this.smtpPortTextBox.Text = manager.MailConfiguration.SmtpPort.ToString();
            // Items are appended on each call without clearing the list first. Setting
            // SelectedItem below fires SelectedIndexChanged, which runs
            // AuthTypeComboBoxSelectedIndexChanged.
            this.authTypeComboBox.Items.Add(AuthType.Windows);
            this.authTypeComboBox.Items.Add(AuthType.UserCreds);
            this.authTypeComboBox.Items.Add(AuthType.NoCreds);
            // Default credentials take priority. A stored user name without default credentials
            // means UserCreds, and neither means NoCreds.
            if (manager.MailConfiguration.SmtpDefaultCredentials)
            {
                // This selection disables and clears the credential boxes through the auth type
                // handler.
                this.authTypeComboBox.SelectedItem = AuthType.Windows;
            }
            else if (!string.IsNullOrEmpty(manager.MailConfiguration.SmtpUsername))
            {
                this.authTypeComboBox.SelectedItem = AuthType.UserCreds;
            }
            else
            {
                this.authTypeComboBox.SelectedItem = AuthType.NoCreds;
            }

            // CheckedChanged fires only if the loaded value differs from the current check state,
            // and its handler only marks the form as changed.
            this.smtpEnableSllCheckBox.Checked = manager.MailConfiguration.SmtpEnableSsl;
            // The credential boxes are filled after the auth type is selected. Selecting any type
            // other than UserCreds clears both boxes, so filling them first would lose the loaded
            // values.
            this.smtpUserNameTextBox.Text = manager.MailConfiguration.SmtpUsername;
            this.smtpUserPswdTextBox.Text = manager.MailConfiguration.SmtpPassword;
            // This is the testing period in minutes. Save requires it to be a positive integer.
            this.testingDeltaTextBox.Text = manager.TestingDeltaMinutes.ToString();
            this.warningDeltaTextBox.Text = manager.MailConfiguration.WarningDelta.ToString();
            this.warningScaleComboBox.Items.Add(TimeScale.Hours);
            this.warningScaleComboBox.Items.Add(TimeScale.Days);
            this.warningScaleComboBox.Items.Add(TimeScale.Months);
            this.warningScaleComboBox.Items.Add(TimeScale.Years);
            // An empty scale name falls back to Days.
            string warningScale = manager.MailConfiguration.WarningScale.ToString();
            if (!string.IsNullOrEmpty(warningScale))
            {
#pragma warning disable 612
                // GetTypeByName turns the stored scale name back into a TimeScale so that it can
                // be selected.
                this.warningScaleComboBox.SelectedItem = TimeScale.GetTypeByName(warningScale);
#pragma warning restore 612
            }
            else
            {
                this.warningScaleComboBox.SelectedItem = TimeScale.Days;
            }

            // If this changes the check state, the handler applies mail availability at once. The
            // explicit call further down covers the case where the state does not change.
            this.enableMailCheckBox.Checked = manager.EnableMail;
            // Addresses are joined with "; ", which SplitEmailAddresses reads back into the same
            // list on save.
            this.sendToTextBox.Text = string.Join("; ", manager.MailConfiguration.SendTo.ToArray());
            // The try count is shown as text. Save keeps the stored count if this text no longer
            // parses.
            this.mailTryCountTextBox.Text = manager.MailConfiguration.TryCount.ToString();
            this.smtpHeaderTextBox.Text = manager.MailConfiguration.SmtpSubjectHeader;

            // With no dictionary, the log list stays empty.
            if (manager.MailConfiguration.MailLogDict != null)
            {
                foreach (KeyValuePair<string, List<int>> logName in manager.MailConfiguration.MailLogDict)
                {
                    // For example, key "Application" with codes [1000, 1001] gives the row
                    // "Application" | "1000; 1001".
                    var listViewItem = new System.Windows.Forms.ListViewItem(new[]
                        {
                            logName.Key, string.Join("; ", logName.Value)
                        });
                    this.logsListView.Items.Add(listViewItem);
                }
            }

            // A null heartbeat period shows as an empty box, which saving maps back to null.
            this.heartBeatTextBox.Text = manager.MailConfiguration.HeartBeatPeriod?.ToString();
            // The designer starts this unchecked. Loading true fires the handler and enables the
            // address box, while loading false leaves it disabled.
            this.enableWebServiceCheckBox.Checked = manager.EnableWebService;
            this.webServiceAddressTextBox.Text = manager.WebServiceAddress;
            // Items are appended, as with the other combo boxes. The selection below fires
            // MonitoringModeComboBoxSelectedIndexChanged.
            this.monitoringModeComboBox.Items.Add(MonitoringMode.Default);
            this.monitoringModeComboBox.Items.Add(MonitoringMode.Min);
            // The displayed mode comes from the root node rather than the manager. Saving compares
            // against the same source.
            if (this.rootNode.IsMinimumMode)
            {
                this.monitoringModeComboBox.SelectedItem = MonitoringMode.Min;
            }
            else
            {
                this.monitoringModeComboBox.SelectedItem = MonitoringMode.Default;
            }

            // Licences come from the app-config manager, not the node manager. Each entry becomes
            // one row of key, type description and short expiration text.
            foreach (var logName in this.parentNode.GetAppConfigManager().ConfigLicences)
            {
                var listViewItem = new System.Windows.Forms.ListViewItem(new[]
                    {
                        logName.Key, logName.Value.MonigotringLicenceType.GetDescription(),
                        logName.Value.GetShortExpirationString()
                    });
                this.LicenceListView.Items.Add(listViewItem);
            }

            // This is the SMS manager whose plugin settings are read below. Save writes back to
            // the same object path.
            var smsConf = manager.SmsConfiguration.SmsManager;
            // Index 0 of PluginTypes is the SMS plugin and index 1 is the formatter. Saving writes
            // back to the same indices, so the two must stay in step.
            this.smsPlugInTextBox.Text = manager.SmsConfiguration.SmsManager.PluginTypes[0].Name;
            this.formatPluginTextBox.Text = manager.SmsConfiguration.SmsManager.PluginTypes[1].Name;

            // The settings of the first plugin are stored as serialized text. They are shown here
            // as key/value rows and serialized again when saving.
            foreach (var pair in XmlSerializationHelper.DeserializeSettings(smsConf.Plugins[0].Settings))
            {
                // Each deserialized setting becomes a two-column row, which Save reads back by
                // column index.
                var listViewItem = new System.Windows.Forms.ListViewItem(new[] { pair.Key, pair.Value });
                this.smsSettingsListView.Items.Add(listViewItem);
            }

            if (manager.SmsConfiguration.PhoneNumbers != null)
            {
                // A null list leaves the box empty, and saving empty text gives an empty list.
                this.smsPhoneNumberTextBox.Text = string.Join("; ", manager.SmsConfiguration.PhoneNumbers.ToArray());
            }

            if (manager.SmsConfiguration.MailLogDict != null)
            {
                // Each log maps to several event-code lists, each with its own description, and
                // every pair becomes one row. So one log name can appear on several rows. The
                // inner keys are List<int> instances, which compare by reference.
                foreach (KeyValuePair<string, Dictionary<List<int>, string>> logName in manager.SmsConfiguration.MailLogDict)
                {
                    foreach (var pair in logName.Value)
                    {
                        // For example, log "System" with [1, 2] mapped to "A" and [3] mapped to
                        // "B" gives two rows: "System" | "1; 2" | "A" and "System" | "3" | "B".
                        var listViewItem = new System.Windows.Forms.ListViewItem(new[]
                        {
                            logName.Key, string.Join("; ", pair.Key), pair.Value
                        });
                        this.smsLogListView.Items.Add(listViewItem);
                    }
                }
            }

            // The designer starts this box checked. Loading false fires CheckedChanged, which
            // disables the SMS controls.
            this.enableSmsCheckBox.Checked = manager.SmsConfiguration.Enabled;

            // CheckedChanged does not fire when the loaded value equals the current one, so mail
            // availability is applied explicitly here. Disabling the credential boxes clears them,
            // so the loaded values are set again afterwards.
            this.ChangeMailOptionsAvailability(this.enableMailCheckBox.Checked);
            this.smtpUserNameTextBox.Text = manager.MailConfiguration.SmtpUsername;
            this.smtpUserPswdTextBox.Text = manager.MailConfiguration.SmtpPassword;
            // Setting the text boxes and combo boxes above fires their change handlers, which mark
            // the form as changed. Resetting to NotLoaded after all fields are filled clears that,
            // so a freshly loaded panel does not count as edited.
            this.UpdateParamsStatus(ParamStateEnum.NotLoaded);
        }
        #endregion

        #region События
        /// <summary>
        /// Изменение периода тестирования
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void TestingDeltaTextBoxTextChanged(object sender, EventArgs e)
        {
            // As in the handlers below, only the state changes here. Changedp also blocks the test
            // mail and test SMS buttons until the next save.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение адреса получателя рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SendToTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение лимита попыток отправки рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void MailTryCountTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение блокировки отправки рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void EnableMailCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // If this turns mail off while UserCreds is selected, the availability call clears the
            // credential boxes, and their TextChanged handlers set Changedp again.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
            // Mail controls are enabled or disabled to match the check box.
            this.ChangeMailOptionsAvailability(this.enableMailCheckBox.Checked);
        }

        /// <summary>
        /// Изменение блокировки веб-службы мониторинга
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void EnableWebServiceCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // The check state decides both the address box state and whether Save validates the
            // address.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
            // The address field is editable only while the web service is enabled.
            this.ChangeWebServiceOptionsAvailability(this.enableWebServiceCheckBox.Checked);
        }

        /// <summary>
        /// Изменение адреса SMTP-сервера
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpHostTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение порта SMTP-сервера
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpPortTextBoxTextChanged(object sender, EventArgs e)
        {
            // The port text is not checked here. Validation happens only in SaveButtonClick.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение блокировки SSL
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpEnableSllCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение имени пользователя  - отправителя рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpUserNameTextBoxTextChanged(object sender, EventArgs e)
        {
            // Clearing this box from ChangeMailUserOptionsAvailability also reaches this handler.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// изменение пароля ползователя - отправителя рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpUserPswdTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение адреса отправителя рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SenderTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Нажатие на кнопку "Отправить тестовое письмо"
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void TestMailButtonClick(object sender, EventArgs e)
        {
            // The test mail uses the saved configuration from the manager, not the edited fields.
            // It is refused while there are unsaved or unfilled changes, so both agree. Only
            // NotLoaded and Saved pass.
            if (this.paramState == ParamStateEnum.Changedp || this.paramState == ParamStateEnum.NotFilled)
            {
                MessageBox.Show(this, "Необходимо сохранить конфигурацию", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Errors from building the message, such as a malformed address, and errors from Run
            // are shown in one error box.
            try
            {
                var config = this.parentNode.GetManager();
                // For example, header "Site" gives a subject that starts with "Site: " and
                // continues with the fixed test text.
                var mailMessage = new MailMessage
                {
                    Subject = config.MailConfiguration.SmtpSubjectHeader + ": Утилита мониторинга DSS. Тестовое письмо",
                    Body = "Если вы видите этот текст, рассылка почтовых сообщений настроена верно."
                };

                // Recipients come from the text box and are split on ';' only. Empty entries are
                // dropped.
                foreach (string mailAddr in this.sendToTextBox.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList())
                {
                    // MailAddressCollection.Add parses the string and throws on a malformed
                    // address. That lands in the catch below.
                    mailMessage.To.Add(mailAddr);
                }

                mailMessage.IsBodyHtml = false;
                // The sender comes from the saved SmtpFrom. MailAddress throws on an empty or
                // malformed value, and that is caught below.
                mailMessage.From = new MailAddress(config.MailConfiguration.SmtpFrom);
                // The client is disposed when this block ends, after Run has returned.
                using (var smtpClient = new SmtpClient())
                {
                    // Every client setting comes from the saved configuration, matching the state
                    // check at the top.
                    smtpClient.EnableSsl = config.MailConfiguration.SmtpEnableSsl;
                    smtpClient.Port = config.MailConfiguration.SmtpPort;
                    smtpClient.Host = config.MailConfiguration.SmtpHost;
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                    // This is true only when Windows was the saved auth type, because
                    // SaveButtonClick sets the flag only in that case.
                    smtpClient.UseDefaultCredentials = config.MailConfiguration.SmtpDefaultCredentials;
                    // Explicit credentials are set whenever default credentials are off. With
                    // NoCreds the saved user name and password are empty strings.
                    if (!config.MailConfiguration.SmtpDefaultCredentials)
                    {
                        smtpClient.Credentials = new NetworkCredential(config.MailConfiguration.SmtpUsername, config.MailConfiguration.SmtpPassword);
                    }

                    // The action receives the message, the configured client, the number 1 and
                    // this control. How the send itself runs is decided inside MailTestAction.
                    MailTestAction action = new MailTestAction(mailMessage, smtpClient, 1, this);
                    action.Run();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Нажатие на кнопку "Сохранить"
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SaveButtonClick(object sender, EventArgs e)
        {
            // All checks run before anything is written to the manager. The first failure shows
            // its message and returns, leaving the configuration untouched.
            try
            {
                // One scratch variable serves every numeric check. Only the pass or fail result
                // matters here.
                int tempInt;
                // For example, "0", "-5" and "abc" all fail, while "15" passes.
                if (!int.TryParse(this.testingDeltaTextBox.Text, out tempInt) || tempInt <= 0)
                {
                    throw new Exception("Неверно задан период тестирования");
                }

                // Mail fields are checked only when mail is enabled.
                if (this.enableMailCheckBox.Checked)
                {
                    // This block is skipped when mail is disabled. The matching saves below fall
                    // back to the stored values for numbers that do not parse.
                    if (!int.TryParse(this.mailTryCountTextBox.Text, out tempInt) || tempInt <= 0)
                    {
                        throw new Exception("Неверно задано число попыток отправки сообщений");
                    }

                    if (!int.TryParse(this.smtpPortTextBox.Text, out tempInt) || tempInt <= 0)
                    {
                        throw new Exception("Неверно задан порт");
                    }

                    // The address list only has to be non-empty here. Individual addresses are not
                    // checked on save.
                    if (string.IsNullOrEmpty(this.sendToTextBox.Text))
                    {
                        throw new Exception("Не задан получатель");
                    }

                    if (string.IsNullOrEmpty(this.smtpHostTextBox.Text))
                    {
                        throw new Exception("Не задан адрес smtp");
                    }

                    if (string.IsNullOrEmpty(this.smtpHeaderTextBox.Text))
                    {
                        throw new Exception("Не задан заголовок письма");
                    }

                    if (string.IsNullOrEmpty(this.senderTextBox.Text))
                    {
                        throw new Exception("Не задан отправитель");
                    }

                    // The warning period uses the scale chosen in warningScaleComboBox. For
                    // example, 3 with Days is three days.
                    if (!int.TryParse(this.warningDeltaTextBox.Text, out tempInt) || tempInt <= 0)
                    {
                        throw new Exception("Неверно задан период отправки предупреждений");
                    }

                    // The heartbeat period is optional. An empty box is allowed and is stored as
                    // null; any other value must be a positive integer.
                    if (!string.IsNullOrEmpty(this.heartBeatTextBox.Text))
                    {
                        if (!int.TryParse(this.heartBeatTextBox.Text, out tempInt) || tempInt <= 0)
                        {
                            throw new Exception("Неверно задан период рассылки уведомлений об активности");
                        }
                    }
                }

                // With the web service disabled, any text in the address box is saved unchecked.
                if (this.enableWebServiceCheckBox.Checked)
                {
                    // The web service address is checked only when the service is enabled. It must
                    // be an absolute http or https URI.
                    if (!Uri.TryCreate(this.webServiceAddressTextBox.Text, UriKind.Absolute, out Uri temp) || !(temp.Scheme == Uri.UriSchemeHttp || temp.Scheme == Uri.UriSchemeHttps))
                    {
                        throw new Exception("Неверный адрес Web службы");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // This point is reached only after all checks pass, so writes from here on do not stop
            // partway because of invalid input.
            var manager = this.parentNode.GetManager();
            manager.MailConfiguration.SmtpFrom = this.senderTextBox.Text;
            manager.MailConfiguration.SmtpHost = this.smtpHostTextBox.Text;
            // The stored port is kept when the text does not parse. This can happen only with mail
            // disabled, since mail enabled requires a valid port.
            manager.MailConfiguration.SmtpPort = int.TryParse(this.smtpPortTextBox.Text, out int port) ? port : manager.MailConfiguration.SmtpPort;
            // The auth type decides the stored credentials. Windows sets default credentials and
            // empties the user name and password. UserCreds stores the two boxes. NoCreds empties
            // both.
            if (this.authTypeComboBox.SelectedItem == AuthType.Windows)
            {
                // With Windows authentication no explicit credentials are kept, so the stored user
                // name and password are emptied.
                manager.MailConfiguration.SmtpDefaultCredentials = true;
                manager.MailConfiguration.SmtpUsername = string.Empty;
                manager.MailConfiguration.SmtpPassword = string.Empty;
            }
            else
            {
                // Both UserCreds and NoCreds reach this branch. The two checks below decide which
                // credentials are stored.
                manager.MailConfiguration.SmtpDefaultCredentials = false;
            }

            // The SSL flag is stored as it stands, whatever the auth type.
            manager.MailConfiguration.SmtpEnableSsl = this.smtpEnableSllCheckBox.Checked;
            // This writes the two boxes as they stand. They may be empty if mail was disabled
            // while UserCreds was selected, because disabling clears them.
            if (this.authTypeComboBox.SelectedItem == AuthType.UserCreds)
            {
                manager.MailConfiguration.SmtpUsername = this.smtpUserNameTextBox.Text;
                manager.MailConfiguration.SmtpPassword = this.smtpUserPswdTextBox.Text;
            }

            // With NoCreds the credentials are emptied, so the test mail builds a
            // NetworkCredential from two empty strings.
            if (this.authTypeComboBox.SelectedItem == AuthType.NoCreds)
            {
                manager.MailConfiguration.SmtpUsername = string.Empty;
                manager.MailConfiguration.SmtpPassword = string.Empty;
            }

            // int.Parse cannot fail here because the first check above already required a positive
            // integer.
            manager.TestingDeltaMinutes = int.Parse(this.testingDeltaTextBox.Text);
            manager.EnableMail = this.enableMailCheckBox.Checked;
            manager.MailConfiguration.SendTo = this.SplitEmailAddresses(this.sendToTextBox.Text);
            // The stored try count is kept when the text does not parse.
            manager.MailConfiguration.TryCount = int.TryParse(this.mailTryCountTextBox.Text, out int tryCount) ? tryCount : manager.MailConfiguration.TryCount;
            // The header is stored as typed. It is required only while mail is enabled.
            manager.MailConfiguration.SmtpSubjectHeader = this.smtpHeaderTextBox.Text;
            // The dictionary is rebuilt from the rows. Dictionary.Add throws on a repeated key, so
            // each log name must appear only once in this list.
            manager.MailConfiguration.MailLogDict.Clear();
            foreach (System.Windows.Forms.ListViewItem item in this.logsListView.Items)
            {
                // SplitExceptionIDs turns the row's "1000; 1001" back into [1000, 1001], and
                // tokens that do not parse are dropped.
                manager.MailConfiguration.MailLogDict.Add(item.SubItems[0].Text, this.SplitExceptionIDs(item.SubItems[1].Text));
            }

            // The stored warning period is kept when the text does not parse.
            manager.MailConfiguration.WarningDelta = int.TryParse(this.warningDeltaTextBox.Text, out int warningDelta) ? warningDelta : manager.MailConfiguration.WarningDelta;
            // The cast works because the list holds only the TimeScale items added in LoadData.
            manager.MailConfiguration.WarningScale = (TimeScale)this.warningScaleComboBox.SelectedItem;
            // Empty text becomes null, which means no heartbeat messages are sent. Otherwise the
            // value is minutes, for example "15" gives 15.
            manager.MailConfiguration.HeartBeatPeriod = string.IsNullOrEmpty(this.heartBeatTextBox.Text) ? (int?)null : (int.TryParse(this.heartBeatTextBox.Text, out int heartBeat) ? heartBeat : manager.MailConfiguration.HeartBeatPeriod);
            // The flag is saved separately from the address, so a disabled service still keeps its
            // last address.
            manager.EnableWebService = this.enableWebServiceCheckBox.Checked;
            // The address is trimmed before it is stored, while validation ran on the untrimmed
            // text.
            manager.WebServiceAddress = this.webServiceAddressTextBox.Text.Trim();

            // Phone numbers use the same splitter as email addresses, with ';', ',' and space as
            // separators.
            manager.SmsConfiguration.PhoneNumbers = this.SplitEmailAddresses(this.smsPhoneNumberTextBox.Text);
            // The key/value rows are collected here and serialized into the first plugin's
            // settings.
            var serDict = new Common.Notification.Managers.SerializableDictionary();
            foreach (System.Windows.Forms.ListViewItem item in this.smsSettingsListView.Items)
            {
                // Column 0 is the setting name and column 1 is its value, matching the rows
                // LoadData creates.
                serDict.Add(item.SubItems[0].Text, item.SubItems[1].Text);
            }

            // The enabled flag is stored even when the other SMS controls are disabled.
            manager.SmsConfiguration.Enabled = this.enableSmsCheckBox.Checked;

            manager.SmsConfiguration.SmsManager.PluginTypes[0].Name = this.smsPlugInTextBox.Text;
            manager.SmsConfiguration.SmsManager.PluginTypes[1].Name = this.formatPluginTextBox.Text;
            // The settings are serialized back to text, the form LoadData deserialized them from.
            manager.SmsConfiguration.SmsManager.Plugins[0].Settings = XmlSerializationHelper.SerializeSettings(serDict);
            // The SMS manager saves its own configuration here, separately from the node
            // configuration saved further down.
            manager.SmsConfiguration.SmsManager.SaveConfiguration();
            // The SMS log dictionary is rebuilt from the rows, as the mail log dictionary was
            // above.
            manager.SmsConfiguration.MailLogDict.Clear();
            foreach (System.Windows.Forms.ListViewItem item in this.smsLogListView.Items)
            {
                // Column 1 holds the codes and column 2 holds the description.
                List<int> exceptions = this.SplitExceptionIDs(item.SubItems[1].Text);

                // Rows with the same log name are merged back into one inner dictionary. Each row
                // yields a new list instance, so two rows with equal codes never collide as keys.
                if (!manager.SmsConfiguration.MailLogDict.ContainsKey(item.SubItems[0].Text))
                {
                    // The first row for a log name creates its inner dictionary with one entry.
                    manager.SmsConfiguration.MailLogDict.Add(
                        item.SubItems[0].Text,
                        new Dictionary<List<int>, string> { { exceptions, item.SubItems[2].Text } });
                }
                else
                {
                    // Later rows for the same log name add their code list to the existing inner
                    // dictionary.
                    manager.SmsConfiguration.MailLogDict[item.SubItems[0].Text]
                        .Add(exceptions, item.SubItems[2].Text);
                }
            }

            // This becomes true only if the user agrees to restart after a mode or licence change.
            bool needRestart = false;
            // A mode change is detected by comparing the combo selection with the mode the root
            // node is currently running in, not with the stored value.
            if ((this.rootNode.IsMinimumMode && (MonitoringMode)this.monitoringModeComboBox.SelectedItem == MonitoringMode.Default) ||
                  !this.rootNode.IsMinimumMode && (MonitoringMode)this.monitoringModeComboBox.SelectedItem == MonitoringMode.Min)
            {
                // Answering No still saves the new mode below. It takes effect only after a later
                // restart.
                if (MessageBox.Show(this, "Режим мониторинга был изменён. Для вступления изменений в силу необходим перезапуск оснастки и службы мониторинга.\nПерезапустить оснастку? (все несохранённые изменения будут потеряны)", "Предупреждение", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    needRestart = true;
                }
            }

            // The dialog is shown only when a licence was added or removed in this panel. The &&
            // skips it otherwise.
            if (this.isLicenceChanged &&
                MessageBox.Show(this, "Лицензия мониторинга была изменёна. Для вступления изменений в силу необходим перезапуск оснастки и службы мониторинга.\nПерезапустить оснастку? (все несохранённые изменения будут потеряны)", "Предупреждение", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                needRestart = true;
            }

            // Mode and licences are stored in the app-config manager, separately from the node
            // manager's settings.
            var app = this.parentNode.GetAppConfigManager();
            // The selected mode is stored whether or not the user agreed to a restart.
            app.ConfigMonitoringMode = (MonitoringMode)this.monitoringModeComboBox.SelectedItem;
            // Licences are rebuilt from the list: each row's key in column 0 is added again.
            app.ConfigLicences.Clear();
            foreach (var logName in this.LicenceListView.Items)
            {
                // Each row's key is added back by AddNewLicence. Rows added through AddLicenceForm
                // come back the same way.
                app.AddNewLicence(((System.Windows.Forms.ListViewItem)logName).SubItems[0].Text);
            }

            // The configuration is saved before any reload, so a restart picks up the values just
            // written.
            this.parentNode.SaveConfiguration();
            // The Saved state lets the test buttons run against what was just written.
            this.UpdateParamsStatus(ParamStateEnum.Saved);

            if (needRestart)
            {
                // Reloading the root node is how the snap-in restart is carried out after the user
                // agrees.
                this.rootNode.LoadConfig();
            }
        }

        /// <summary>
        /// Изменение типа аутентификации SMTP-сервера
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void AuthTypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // This also runs when LoadData sets the selection, and LoadData resets the state
            // afterwards.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);

            // Only UserCreds enables the credential boxes. Switching to Windows or NoCreds clears
            // any user name and password typed there.
            var availability = this.authTypeComboBox.SelectedItem == AuthType.UserCreds;
            // Passing false clears the credential boxes, and each clear fires its TextChanged
            // handler, which marks the form as changed.
            this.ChangeMailUserOptionsAvailability(availability);
        }

        /// <summary>
        /// Изменение значения периода предупреждений мониторинга
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void WarningPeriodTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение величины шкалы для периода предупреждений
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void WarningScaleComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение заголовка письма системной рассылки
        /// </summary>
        /// <param name="sender">контрол, вызвавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void SmtpHeaderTextBoxTextChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Изменение состояния параметров конфигурации
        /// </summary>
        /// <param name="state">новое состояние</param>
        private void UpdateParamsStatus(ParamStateEnum state)
        {
            // The test buttons read this field to decide whether the saved configuration matches
            // the panel.
            this.paramState = state;
            switch (this.paramState)
            {
                // NotLoaded is set at the end of LoadData, so the panel starts with an empty
                // status and the clean icon.
                case ParamStateEnum.NotLoaded:
                    this.statusLabel.Text = string.Empty;
                    // Image 5 marks a clean state (not loaded or saved). Image 4 marks changed or
                    // unfilled parameters.
                    this.parentFormView.ScopeNode.ImageIndex = 5;
                    this.parentFormView.ScopeNode.SelectedImageIndex = 5;
                    break;
                // This state is set by SaveButtonClick after the configuration is written.
                case ParamStateEnum.Saved:
                    this.statusLabel.Text = "Изменения сохранены";
                    this.parentFormView.ScopeNode.ImageIndex = 5;
                    this.parentFormView.ScopeNode.SelectedImageIndex = 5;
                    break;
                // This state is set by the change handlers. The status reads as changed and the
                // node shows icon 4.
                case ParamStateEnum.Changedp:
                    this.statusLabel.Text = "Изменено";
                    this.parentFormView.ScopeNode.ImageIndex = 4;
                    this.parentFormView.ScopeNode.SelectedImageIndex = 4;
                    break;
                // This state shares icon 4 with Changedp but has its own status text.
                case ParamStateEnum.NotFilled:
                    this.statusLabel.Text = "Параметры не заданы";
                    this.parentFormView.ScopeNode.ImageIndex = 4;
                    this.parentFormView.ScopeNode.SelectedImageIndex = 4;
                    break;
            }
        }

        /// <summary>
        /// Блокировка или разблокировка элементов управления веб-службой
        /// </summary>
        /// <param name="availability">Блокировка или разблокировка</param>
        private void ChangeWebServiceOptionsAvailability(bool availability)
        {
            // Only the label and address box are toggled. The check box and help text stay
            // enabled.
            this.webServiceAddressLabel.Enabled = availability;
            this.webServiceAddressTextBox.Enabled = availability;
        }

        /// <summary>
        /// Блокировка или разблокировка элементов управления почтовой рассылкой
        /// </summary>
        /// <param name="availability">Блокировка или разблокировка</param>
        private void ChangeMailOptionsAvailability(bool availability)
        {
            // The warning scale and period controls, the SMTP fields, the heartbeat box and the
            // log list all follow the mail check box.
            this.warningScaleComboBox.Enabled = availability;
            this.warningDeltaTextBox.Enabled = availability;
            this.smtpHostTextBox.Enabled = availability;
            this.smtpPortTextBox.Enabled = availability;
            this.smtpEnableSllCheckBox.Enabled = availability;
            this.authTypeComboBox.Enabled = availability;
            this.sendToTextBox.Enabled = availability;
            this.mailTryCountTextBox.Enabled = availability;
            this.smtpEnableSllCheckBox.Enabled = availability;
            this.senderTextBox.Enabled = availability;
            this.smtpHeaderTextBox.Enabled = availability;
            this.heartBeatTextBox.Enabled = availability;
            // The log list is disabled with mail, because log monitoring is sent through mail.
            this.logsListView.Enabled = availability;

            this.warningDeltaLabel.Enabled = availability;
            this.smtpHostLabel.Enabled = availability;
            this.smtpPortLabel.Enabled = availability;
            this.authTypeLabel.Enabled = availability;
            this.sendToLabel.Enabled = availability;
            this.mailTryCountLabel.Enabled = availability;
            this.senderLabel.Enabled = availability;
            this.smtpHeaderLabel.Enabled = availability;
            this.heartBeatLabel.Enabled = availability;
            // The log tab shows its warning text only while mail is disabled, because log
            // monitoring is sent through mail.
            this.WarningMailLogStabTextBox.Visible = !availability;

            // Disabling the test button stops test mail while mail is off, in addition to the
            // state check in its handler.
            this.testMailButton.Enabled = availability;
            this.addMonitoringLogButton.Enabled = availability;
            this.deleteLogButton.Enabled = availability;
            this.editLogButton.Enabled = availability;

            // When mail is disabled while UserCreds is selected, this passes false on. That clears
            // the user name and password boxes as well as disabling them.
            if (this.authTypeComboBox.SelectedItem == AuthType.UserCreds)
            {
                // With any other auth type the credential boxes stay disabled, since the auth type
                // handler already disabled them.
                this.ChangeMailUserOptionsAvailability(availability);
            }
        }

        /// <summary>
        /// Блокировка или разблокировка элементов управления СМС-рассылкой
        /// </summary>
        /// <param name="availability">Блокировка или разблокировка</param>
        private void ChangeSmsOptionsAvailability(bool availability)
        {
            // The SMS check box itself is not toggled here, so SMS can always be turned back on.
            this.smsLogListView.Enabled = availability;
            this.smsSettingsListView.Enabled = availability;
            this.smsPhoneNumberTextBox.Enabled = availability;
            this.formatPluginTextBox.Enabled = availability;
            this.smsPlugInTextBox.Enabled = availability;

            this.smsPhoneNumberLabel.Enabled = availability;
            this.formatPluginLabel.Enabled = availability;
            this.smsPluginLabel.Enabled = availability;

            this.addSmsLogButton.Enabled = availability;
            this.editSmsLogButton.Enabled = availability;
            this.deleteSmsLogButton.Enabled = availability;
            this.selectPluginsButton.Enabled = availability;
            this.addSmsParamButton.Enabled = availability;
            this.editSmsParamButton.Enabled = availability;
            this.deleteSmsParamButton.Enabled = availability;
            this.sendTestSmsButton.Enabled = availability;
        }

        /// <summary>
        /// Блокировка или разблокировка элементов управления для авторизации на SMTP-сервере
        /// </summary>
        /// <param name="availability">Блокировка или разблокировка</param>
        private void ChangeMailUserOptionsAvailability(bool availability)
        {
            // The Enabled state is set before the text is cleared. Clearing fires TextChanged on
            // each box.
            this.smtpUserNameTextBox.Enabled = availability;
            this.smtpUserPswdTextBox.Enabled = availability;
            // The boxes are emptied only on disable. Enabling leaves them as they are, which is
            // empty after any earlier disable.
            if (!availability)
            {
                this.smtpUserNameTextBox.Text = string.Empty;
                this.smtpUserPswdTextBox.Text = string.Empty;
            }

            // The labels are dimmed together with their boxes.
            this.smtpUserNameLabel.Enabled = availability;
            this.smtpUserPswdLabel.Enabled = availability;
        }

        /// <summary>
        /// Разделяет по разделителю в лист
        /// </summary>
        /// <param name="exceptions">разделяемая строка</param>
        /// <returns>полученный список</returns>
        public List<int> SplitExceptionIDs(string exceptions)
        {
            // Null or empty input gives an empty list.
            if (string.IsNullOrEmpty(exceptions))
            {
                // For example, an empty codes column gives a log with an empty code list.
                return new List<int>();
            }

            // The separators are semicolon, comma and space, and RemoveEmptyEntries drops the gaps
            // between repeated separators.
            var codes = exceptions.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // This variable is shared by the two lambdas below, which are run once per token.
            int temp = 0;
            // This relies on LINQ streaming one element at a time. Select reads the temp that
            // Where has just parsed for the same token, so the two lambdas must stay in this order
            // over a single pass. Example: "10, 20;abc 30" gives [10, 20, 30]; "abc" fails to
            // parse and is dropped.
            return codes.Where(str => int.TryParse(str, out temp)).Select(str => temp).ToList();
        }

        /// <summary>
        /// Разделяет по разделителю в лист
        /// </summary>
        /// <param name="emails">разделяемая строка</param>
        /// <returns>полуенный список</returns>
        public List<string> SplitEmailAddresses(string emails)
        {
            return emails.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Нажатие на кнопку "Добавить журнал"
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e"> аргументы события</param>
        private void AddMonitoringLogButtonClick(object sender, EventArgs e)
        {
            // The dialog receives the row collection itself and adds to it directly. The form is
            // marked changed however the dialog closed.
            this.parentNode.SnapIn.Console.ShowDialog(new AddMonitoringLogForm(this.logsListView.Items, "Исключения", false));
            // The form is marked as changed even if the dialog was cancelled and added nothing.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Нажатие на кнопку "Изменить журнал"
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e"> аргументы события</param>
        private void EditLogButoonClick(object sender, EventArgs e)
        {
            // With nothing selected, the button does nothing.
            if (this.logsListView.SelectedItems.Count == 0)
            {
                return;
            }

            // With MultiSelect off, this is the only selected row.
            var selectedItem = this.logsListView.SelectedItems[0];
            // The row's values are passed as text, and the original row is removed once the dialog
            // has added its replacement.
            var countBefore = this.logsListView.Items.Count;
            // Null is passed as the description, since mail log rows have no description column.
            this.parentNode.SnapIn.Console.ShowDialog(new AddMonitoringLogForm(
                        selectedItem.SubItems[0].Text,
                        selectedItem.SubItems[1].Text,
                        this.logsListView.Items,
                        "Исключения",
                        null));

            // If the dialog added no row, the edit was cancelled, so the original row is kept and
            // the state stays unchanged.
            if (this.logsListView.Items.Count == countBefore)
            {
                return;
            }

            // The original row is removed only after its replacement exists.
            this.logsListView.Items.Remove(selectedItem);
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Удаление выбранного журнала
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e">аргументы события</param>
        private void DeleteLogButtonClick(object sender, EventArgs e)
        {
            // With nothing selected, the button does nothing and the state stays unchanged.
            if (this.logsListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = this.logsListView.SelectedItems[0];
            // Only the list row is removed here. The stored dictionary changes on the next save.
            this.logsListView.Items.Remove(selectedItem);
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Нажатие на добавить лицензию
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e">аргументы события</param>
        private void AddLicenceButtonClick(object sender, EventArgs e)
        {
            // The app-config manager supplies the encoded install date used by the licence dialog.
            MonitoringToolAppConfigManager app = this.parentNode.GetAppConfigManager();
            // The install date is passed to the licence dialog in its encoded form.
            this.parentNode.SnapIn.Console.ShowDialog(new AddLicenceForm(this.LicenceListView.Items, app.EncodedInstallDateTime));
            // The form is marked as changed and the flag is set even if the dialog added nothing.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
            // Setting the flag makes the next save offer a restart.
            this.isLicenceChanged = true;
        }

        /// <summary>
        /// Нажатие на удалить лицензию
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e">аргументы события</param>
        private void DeleteLicenceButtonClick(object sender, EventArgs e)
        {
            // With nothing selected, the restart flag is not set.
            if (this.LicenceListView.SelectedItems.Count == 0)
            {
                return;
            }

            // With MultiSelect off, this is the only selected licence row.
            var selectedItem = this.LicenceListView.SelectedItems[0];
            this.LicenceListView.Items.Remove(selectedItem);
            // The licence list in the app config changes only on the next save.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
            // Removing a licence also requires a restart to take effect, so the flag is set here
            // too.
            this.isLicenceChanged = true;
        }

        /// <summary>
        /// Нажатие на кнопку "Загрузить шаблон"
        /// </summary>
        /// <param name="sender">элемент управления</param>
        /// <param name="e">аргументы события</param>
        private void LoadTemplateButtonClick(object sender, EventArgs e)
        {
            // The template dialog receives the root node, and this handler does not change the
            // panel state.
            this.parentNode.SnapIn.Console.ShowDialog(new LoadTemplateForm(this.rootNode));
        }

        /// <summary>
        /// Marks the form as changed. Whether a restart is needed is decided on save by comparing
        /// with the root node.
        /// </summary>
        private void MonitoringModeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void SendTestSmsButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The SMS manager comes from the node's manager, with the configuration last
                // saved.
                var smsManager = this.parentNode.GetManager().SmsConfiguration.SmsManager;
                // As with the test mail, the saved SMS configuration is used, so unsaved or
                // unfilled changes block the test.
                if (this.paramState == ParamStateEnum.Changedp || this.paramState == ParamStateEnum.NotFilled)
                {
                    MessageBox.Show(this, "Необходимо сохранить конфигурацию", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // One test message is sent per phone number in the box, split the same way as on
                // save.
                foreach (var line in this.SplitEmailAddresses(this.smsPhoneNumberTextBox.Text))
                {
                    // Each message gets a fixed "SourceDetails" entry and the phone number under
                    // "Phone".
                    var pars = new Dictionary<string, string>()
                    {
                        { "SourceDetails", "HealthMonitor" },
                        { "Phone", line }
                    };

                    // The action receives the SMS manager, a fixed message text, the parameters
                    // and this control.
                    SmsTestAction testAction = new SmsTestAction(
                        smsManager,
                        "Рассылка настроена корректно",
                        pars,
                        this);
                    // Each number is tested in turn. An exception stops the loop, and later
                    // numbers are not tried.
                    testAction.Run();
                }
            }
            catch (Exception ex)
            {
                // The error box shows the first failure, whether from the state check path or from
                // an action.
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AddSmsParamButtonClick(object sender, EventArgs e)
        {
            // Null is passed as the second argument, where the edit button passes the selected
            // row's sub-items.
            this.parentNode.SnapIn.Console.ShowDialog(new AddKeyValParamForm(this.smsSettingsListView.Items, null));
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Removes the selected settings row. It is left out of the serialized settings on the next
        /// save.
        /// </summary>
        private void DeleteSmsParamButtonClick(object sender, EventArgs e)
        {
            if (this.smsSettingsListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = this.smsSettingsListView.SelectedItems[0];
            this.smsSettingsListView.Items.Remove(selectedItem);
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        /// <summary>
        /// Edits a plugin setting row through the same dialog that adds rows.
        /// </summary>
        private void EditSmsParamButtonClick(object sender, EventArgs e)
        {
            if (this.smsSettingsListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = this.smsSettingsListView.SelectedItems[0];
            // The dialog receives the collection and the selected row's sub-items. No row count
            // check or removal follows, unlike the log edit handlers.
            this.parentNode.SnapIn.Console.ShowDialog(new AddKeyValParamForm(
                this.smsSettingsListView.Items,
                selectedItem.SubItems));
            // The form is marked as changed however the dialog closed.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void AddSmsLogButtonClick(object sender, EventArgs e)
        {
            // The same dialog as for mail logs is used, with the flag set to true for the SMS
            // event list.
            this.parentNode.SnapIn.Console.ShowDialog(new AddMonitoringLogForm(this.smsLogListView.Items, "События для рассылки", true));
            // The form is marked as changed even if no row was added.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void EditSmsLogButtonClick(object sender, EventArgs e)
        {
            // With nothing selected, the button does nothing.
            if (this.smsLogListView.SelectedItems.Count == 0)
            {
                return;
            }

            // With MultiSelect off, this is the only selected SMS log row.
            var selectedItem = this.smsLogListView.SelectedItems[0];
            // The row count is recorded to tell afterwards whether the dialog added a replacement
            // row.
            var countBefore = this.smsLogListView.Items.Count;
            // Log name, codes and description are passed as text, and the dialog adds its result
            // to the same collection.
            this.parentNode.SnapIn.Console.ShowDialog(new AddMonitoringLogForm(
                        selectedItem.SubItems[0].Text,
                        selectedItem.SubItems[1].Text,
                        this.smsLogListView.Items,
                        "События для рассылки",
                        selectedItem.SubItems[2].Text));

            // If no row was added, the original row stays and the state is unchanged.
            if (this.smsLogListView.Items.Count == countBefore)
            {
                return;
            }

            // The original row is removed once the dialog has added its replacement. Its
            // description is passed in along with the log name and codes.
            this.smsLogListView.Items.Remove(selectedItem);
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void DeleteSmsLogButtonClick(object sender, EventArgs e)
        {
            if (this.smsLogListView.SelectedItems.Count == 0)
            {
                return;
            }

            var selectedItem = this.smsLogListView.SelectedItems[0];
            // Only the list row is removed. The dictionary is rebuilt from the remaining rows on
            // save.
            this.smsLogListView.Items.Remove(selectedItem);
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void SmsPhoneNumberTextBoxTextChanged(object sender, EventArgs e)
        {
            // The numbers are not checked here. They are split only on save and when testing.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void EnableSmsCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // SMS controls follow the check box, and the change is marked for saving.
            this.ChangeSmsOptionsAvailability(this.enableSmsCheckBox.Checked);
            // This also runs when LoadData sets the check box, and the final NotLoaded reset
            // clears the mark.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void SelectPluginsButtonClick(object sender, EventArgs e)
        {
            // The current names are copied into locals so that they can be passed by ref to the
            // dialog.
            var sms = this.smsPlugInTextBox.Text;
            var fmt = this.formatPluginTextBox.Text;

            // The current names are passed in, and the chosen ones are read back from the Sms and
            // Formatter properties after the dialog closes.
            var smsManager = new SelectPluginsForm(ref fmt, ref sms);
            // The dialog is shown through the root node's snap-in console.
            this.rootNode.SnapIn.Console.ShowDialog(smsManager);

            // The boxes are overwritten with whatever the dialog reports, even after a cancel.
            this.smsPlugInTextBox.Text = smsManager.Sms;
            this.formatPluginTextBox.Text = smsManager.Formatter;

            // The form is marked as changed however the dialog closed.
            this.UpdateParamsStatus(ParamStateEnum.Changedp);
        }

        private void ImportConfigurationButtonClick(object sender, EventArgs e)
        {
            try
            {
                {
                    // Import replaces the configuration and needs a restart, so the user confirms
                    // first.
                    var result = MessageBox.Show(this, "Конфигурация тестирования будет изменена. Для вступления изменений в силу необходим перезапуск оснастки и службы мониторинга.\nПродолжить? (все несохранённые изменения будут потеряны)", "Предупреждение", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    // Answering No leaves everything untouched.
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }

                // The path stays null only on paths that return before it is used.
                string selectedFilePath = null;
                // The dialog is disposed when this block ends. Only its FileName is kept.
                using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog
                {
                    Title = "Выбор файла для импорта конфигурации",
                    InitialDirectory = @"c:\",
                    Filter = "Файлы конфигурации (*Config.xml)|*Config.xml|All files (*.*)|*.*",
                    FilterIndex = 1,
                    RestoreDirectory = true
                })
                {
                    // Any result other than OK cancels the import before anything is changed.
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        selectedFilePath = ofd.FileName;
                    }
                    else
                    {
                        // This return happens inside the using block, so the dialog is still
                        // disposed.
                        return;
                    }
                }

                // The import dialog receives the current configuration file path and the chosen
                // file. The configuration is reloaded from disk after it closes, then written
                // back.
                this.parentNode.SnapIn.Console.ShowDialog(new ImportForm(this.rootNode.CofigFilePath, selectedFilePath));
                // The configuration is reloaded from disk so that the imported content takes
                // effect.
                this.rootNode.LoadConfig();
                // The reloaded configuration is written back, which runs after ImportForm has
                // closed.
                this.rootNode.WriteConfig();
            }
            catch (Exception ex)
            {
                // Failures from the file dialog, ImportForm, LoadConfig or WriteConfig all end
                // here with one message.
                MessageBox.Show(this, "Не удалось выполнить импорт: " + ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExportConfigurationButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The default file name is taken from the current configuration file path.
                using (var sfd = new System.Windows.Forms.SaveFileDialog
                {
                    InitialDirectory = @"c:\",
                    Title = "Экспорт текущей конфигурации",
                    FileName = System.IO.Path.GetFileName(this.rootNode.CofigFilePath),
                    Filter = "Файлы конфигурации (*Config.xml)|*Config.xml|All files (*.*)|*.*",
                    FilterIndex = 1,
                    RestoreDirectory = true
                })
                {
                    // Only OK copies the file, and an existing target is overwritten.
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // The file on disk is copied with overwrite. Edits not yet saved in this
                        // panel are not included.
                        System.IO.File.Copy(this.rootNode.CofigFilePath, sfd.FileName, true);
                    }
                    else
                    {
                        // Cancelling returns without a message.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Copy failures, such as a missing source or a locked target, are shown here.
                MessageBox.Show(this, "Не удалось выполнить экспорт: " + ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        /// <summary>
        /// Освобождает используемые ресурсы
        /// </summary>
        /// <param name="disposing">освобождать ли управляемые ресурсы</param>
        protected override void Dispose(bool disposing)
        {
            // Only components owned by the container are released here. The base class disposes
            // the child controls.
            if (disposing && this.components != null)
            {
                // This releases the container and the tooltip created with it.
                this.components.Dispose();
            }

            // The base call runs in both the disposing and finalizing cases.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Инициализация элементов управления
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationControl));
            this.testingDeltaTextBox = new System.Windows.Forms.TextBox();
            this.sendToTextBox = new System.Windows.Forms.TextBox();
            this.mailTryCountTextBox = new System.Windows.Forms.TextBox();
            this.smtpHostTextBox = new System.Windows.Forms.TextBox();
            this.smtpPortTextBox = new System.Windows.Forms.TextBox();
            this.smtpUserNameTextBox = new System.Windows.Forms.TextBox();
            this.smtpUserPswdTextBox = new System.Windows.Forms.TextBox();
            this.smtpEnableSllCheckBox = new System.Windows.Forms.CheckBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.enableMailCheckBox = new System.Windows.Forms.CheckBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.testingDeltaLabel = new System.Windows.Forms.Label();
            this.sendToLabel = new System.Windows.Forms.Label();
            this.mailTryCountLabel = new System.Windows.Forms.Label();
            this.smtpHostLabel = new System.Windows.Forms.Label();
            this.smtpPortLabel = new System.Windows.Forms.Label();
            this.smtpUserNameLabel = new System.Windows.Forms.Label();
            this.smtpUserPswdLabel = new System.Windows.Forms.Label();
            this.authTypeComboBox = new System.Windows.Forms.ComboBox();
            this.authTypeLabel = new System.Windows.Forms.Label();
            this.senderLabel = new System.Windows.Forms.Label();
            this.senderTextBox = new System.Windows.Forms.TextBox();
            this.testMailButton = new System.Windows.Forms.Button();
            this.warningDeltaLabel = new System.Windows.Forms.Label();
            this.warningDeltaTextBox = new System.Windows.Forms.TextBox();
            this.warningScaleComboBox = new System.Windows.Forms.ComboBox();
            this.enableWebServiceCheckBox = new System.Windows.Forms.CheckBox();
            this.webServiceAddressLabel = new System.Windows.Forms.Label();
            this.webServiceAddressTextBox = new System.Windows.Forms.TextBox();
            this.smtpHeaderTextBox = new System.Windows.Forms.TextBox();
            this.smtpHeaderLabel = new System.Windows.Forms.Label();
            this.menuTabControl = new System.Windows.Forms.TabControl();
            this.mainTabPage = new System.Windows.Forms.TabPage();
            this.exportConfigurationButton = new System.Windows.Forms.Button();
            this.ImportConfigurationButton = new System.Windows.Forms.Button();
            this.LoadTemplateButton = new System.Windows.Forms.Button();
            this.monitoringModeLabel = new System.Windows.Forms.Label();
            this.monitoringModeComboBox = new System.Windows.Forms.ComboBox();
            this.webServiceTabPage = new System.Windows.Forms.TabPage();
            this.restServiceHelpTextBox = new System.Windows.Forms.TextBox();
            this.mailTabPage = new System.Windows.Forms.TabPage();
            this.heartBeatTextBoxStub = new System.Windows.Forms.TextBox();
            this.heartBeatLabel = new System.Windows.Forms.Label();
            this.heartBeatTextBox = new System.Windows.Forms.TextBox();
            this.smsTabPage = new System.Windows.Forms.TabPage();
            this.formatPluginTextBox = new System.Windows.Forms.TextBox();
            this.smsPlugInTextBox = new System.Windows.Forms.TextBox();
            this.smsPluginLabel = new System.Windows.Forms.Label();
            this.formatPluginLabel = new System.Windows.Forms.Label();
            this.selectPluginsButton = new System.Windows.Forms.Button();
            this.enableSmsCheckBox = new System.Windows.Forms.CheckBox();
            this.smsPhoneNumberTextBox = new System.Windows.Forms.TextBox();
            this.smsPhoneNumberLabel = new System.Windows.Forms.Label();
            this.deleteSmsLogButton = new System.Windows.Forms.Button();
            this.editSmsLogButton = new System.Windows.Forms.Button();
            this.addSmsLogButton = new System.Windows.Forms.Button();
            this.smsLogListView = new System.Windows.Forms.ListView();
            this.monitoringLogs = new System.Windows.Forms.ColumnHeader();
            this.smsEvents = new System.Windows.Forms.ColumnHeader();
            this.smsDescriptions = new System.Windows.Forms.ColumnHeader();
            this.deleteSmsParamButton = new System.Windows.Forms.Button();
            this.editSmsParamButton = new System.Windows.Forms.Button();
            this.addSmsParamButton = new System.Windows.Forms.Button();
            this.smsSettingsListView = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.sendTestSmsButton = new System.Windows.Forms.Button();
            this.mailLogTabPage = new System.Windows.Forms.TabPage();
            this.deleteLogButton = new System.Windows.Forms.Button();
            this.editLogButton = new System.Windows.Forms.Button();
            this.addMonitoringLogButton = new System.Windows.Forms.Button();
            this.logsListView = new System.Windows.Forms.ListView();
            this.monitoringLogColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.monitoringLogExeptionColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.WarningMailLogStabTextBox = new System.Windows.Forms.TextBox();
            this.licenceTabPage = new System.Windows.Forms.TabPage();
            this.deleteLicenceButton = new System.Windows.Forms.Button();
            this.LicenceListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.addLicenceButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menuTabControl.SuspendLayout();
            this.mainTabPage.SuspendLayout();
            this.webServiceTabPage.SuspendLayout();
            this.mailTabPage.SuspendLayout();
            this.smsTabPage.SuspendLayout();
            this.mailLogTabPage.SuspendLayout();
            this.licenceTabPage.SuspendLayout();
            this.SuspendLayout();
            //
            // testingDeltaTextBox
            //
            this.testingDeltaTextBox.Location = new System.Drawing.Point(167, 20);
            this.testingDeltaTextBox.Name = "testingDeltaTextBox";
            this.testingDeltaTextBox.Size = new System.Drawing.Size(172, 20);
            this.testingDeltaTextBox.TabIndex = 0;
            this.testingDeltaTextBox.TextChanged += new System.EventHandler(this.TestingDeltaTextBoxTextChanged);
            //
            // sendToTextBox
            //
            this.sendToTextBox.Enabled = false;
            this.sendToTextBox.Location = new System.Drawing.Point(169, 135);
            this.sendToTextBox.Name = "sendToTextBox";
            this.sendToTextBox.Size = new System.Drawing.Size(255, 20);
            this.sendToTextBox.TabIndex = 2;
            this.toolTip1.SetToolTip(this.sendToTextBox, "Для рассылки на несколько получателей укажите адреса через \";\"");
            this.sendToTextBox.TextChanged += new System.EventHandler(this.SendToTextBoxTextChanged);
            //
            // mailTryCountTextBox
            //
            this.mailTryCountTextBox.Enabled = false;
            this.mailTryCountTextBox.Location = new System.Drawing.Point(169, 161);
            this.mailTryCountTextBox.Name = "mailTryCountTextBox";
            this.mailTryCountTextBox.Size = new System.Drawing.Size(255, 20);
            this.mailTryCountTextBox.TabIndex = 3;
            this.mailTryCountTextBox.TextChanged += new System.EventHandler(this.MailTryCountTextBoxTextChanged);
            //
            // smtpHostTextBox
            //
            this.smtpHostTextBox.Enabled = false;
            this.smtpHostTextBox.Location = new System.Drawing.Point(169, 187);
            this.smtpHostTextBox.Name = "smtpHostTextBox";
            this.smtpHostTextBox.Size = new System.Drawing.Size(255, 20);
            this.smtpHostTextBox.TabIndex = 4;
            this.smtpHostTextBox.TextChanged += new System.EventHandler(this.SmtpHostTextBoxTextChanged);
            //
            // smtpPortTextBox
            //
            this.smtpPortTextBox.Enabled = false;
            this.smtpPortTextBox.Location = new System.Drawing.Point(169, 213);
            this.smtpPortTextBox.Name = "smtpPortTextBox";
            this.smtpPortTextBox.Size = new System.Drawing.Size(255, 20);
            this.smtpPortTextBox.TabIndex = 5;
            this.smtpPortTextBox.TextChanged += new System.EventHandler(this.SmtpPortTextBoxTextChanged);
            //
            // smtpUserNameTextBox
            //
            this.smtpUserNameTextBox.Enabled = false;
            this.smtpUserNameTextBox.Location = new System.Drawing.Point(169, 266);
            this.smtpUserNameTextBox.Name = "smtpUserNameTextBox";
            this.smtpUserNameTextBox.Size = new System.Drawing.Size(255, 20);
            this.smtpUserNameTextBox.TabIndex = 8;
            this.smtpUserNameTextBox.TextChanged += new System.EventHandler(this.SmtpUserNameTextBoxTextChanged);
            //
            // smtpUserPswdTextBox
            //
            this.smtpUserPswdTextBox.Enabled = false;
            this.smtpUserPswdTextBox.Location = new System.Drawing.Point(169, 292);
            this.smtpUserPswdTextBox.Name = "smtpUserPswdTextBox";
            this.smtpUserPswdTextBox.PasswordChar = '*';
            this.smtpUserPswdTextBox.Size = new System.Drawing.Size(255, 20);
            this.smtpUserPswdTextBox.TabIndex = 9;
            this.smtpUserPswdTextBox.TextChanged += new System.EventHandler(this.SmtpUserPswdTextBoxTextChanged);
            //
            // smtpEnableSllCheckBox
            //
            this.smtpEnableSllCheckBox.AutoSize = true;
            this.smtpEnableSllCheckBox.Enabled = false;
            this.smtpEnableSllCheckBox.Location = new System.Drawing.Point(18, 31);
            this.smtpEnableSllCheckBox.Name = "smtpEnableSllCheckBox";
            this.smtpEnableSllCheckBox.Size = new System.Drawing.Size(122, 17);
            this.smtpEnableSllCheckBox.TabIndex = 6;
            this.smtpEnableSllCheckBox.Text = "Использовать SSL";
            this.smtpEnableSllCheckBox.UseVisualStyleBackColor = true;
            this.smtpEnableSllCheckBox.CheckedChanged += new System.EventHandler(this.SmtpEnableSllCheckBoxCheckedChanged);
            //
            // saveButton
            //
            this.saveButton.Location = new System.Drawing.Point(346, 479);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(101, 23);
            this.saveButton.TabIndex = 10;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            //
            // enableMailCheckBox
            //
            this.enableMailCheckBox.AutoSize = true;
            this.enableMailCheckBox.Location = new System.Drawing.Point(18, 8);
            this.enableMailCheckBox.Name = "enableMailCheckBox";
            this.enableMailCheckBox.Size = new System.Drawing.Size(166, 17);
            this.enableMailCheckBox.TabIndex = 1;
            this.enableMailCheckBox.Text = "Включить отправку отчётов";
            this.enableMailCheckBox.UseVisualStyleBackColor = true;
            this.enableMailCheckBox.CheckedChanged += new System.EventHandler(this.EnableMailCheckBoxCheckedChanged);
            //
            // statusLabel
            //
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(213, 484);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(41, 13);
            this.statusLabel.TabIndex = 12;
            this.statusLabel.Text = "Статус";
            //
            // testingDeltaLabel
            //
            this.testingDeltaLabel.Location = new System.Drawing.Point(13, 16);
            this.testingDeltaLabel.Name = "testingDeltaLabel";
            this.testingDeltaLabel.Size = new System.Drawing.Size(154, 29);
            this.testingDeltaLabel.TabIndex = 13;
            this.testingDeltaLabel.Text = "Период теcтирования по умолчанию, минут";
            //
            // sendToLabel
            //
            this.sendToLabel.AutoSize = true;
            this.sendToLabel.Enabled = false;
            this.sendToLabel.Location = new System.Drawing.Point(14, 138);
            this.sendToLabel.Name = "sendToLabel";
            this.sendToLabel.Size = new System.Drawing.Size(151, 13);
            this.sendToLabel.TabIndex = 14;
            this.sendToLabel.Text = "Адрес получателя рассылки";
            //
            // mailTryCountLabel
            //
            this.mailTryCountLabel.AutoSize = true;
            this.mailTryCountLabel.Enabled = false;
            this.mailTryCountLabel.Location = new System.Drawing.Point(15, 161);
            this.mailTryCountLabel.Name = "mailTryCountLabel";
            this.mailTryCountLabel.Size = new System.Drawing.Size(114, 26);
            this.mailTryCountLabel.TabIndex = 15;
            this.mailTryCountLabel.Text = "Число попыток\r\nотправки сообщений";
            //
            // smtpHostLabel
            //
            this.smtpHostLabel.AutoSize = true;
            this.smtpHostLabel.Enabled = false;
            this.smtpHostLabel.Location = new System.Drawing.Point(15, 190);
            this.smtpHostLabel.Name = "smtpHostLabel";
            this.smtpHostLabel.Size = new System.Drawing.Size(108, 13);
            this.smtpHostLabel.TabIndex = 16;
            this.smtpHostLabel.Text = "Адрес smtp сервера";
            //
            // smtpPortLabel
            //
            this.smtpPortLabel.AutoSize = true;
            this.smtpPortLabel.Enabled = false;
            this.smtpPortLabel.Location = new System.Drawing.Point(15, 216);
            this.smtpPortLabel.Name = "smtpPortLabel";
            this.smtpPortLabel.Size = new System.Drawing.Size(102, 13);
            this.smtpPortLabel.TabIndex = 17;
            this.smtpPortLabel.Text = "Порт smtp сервера";
            //
            // smtpUserNameLabel
            //
            this.smtpUserNameLabel.AutoSize = true;
            this.smtpUserNameLabel.Enabled = false;
            this.smtpUserNameLabel.Location = new System.Drawing.Point(15, 260);
            this.smtpUserNameLabel.Name = "smtpUserNameLabel";
            this.smtpUserNameLabel.Size = new System.Drawing.Size(106, 26);
            this.smtpUserNameLabel.TabIndex = 18;
            this.smtpUserNameLabel.Text = "Имя пользователя \r\nотправителя";
            //
            // smtpUserPswdLabel
            //
            this.smtpUserPswdLabel.AutoSize = true;
            this.smtpUserPswdLabel.Enabled = false;
            this.smtpUserPswdLabel.Location = new System.Drawing.Point(15, 295);
            this.smtpUserPswdLabel.Name = "smtpUserPswdLabel";
            this.smtpUserPswdLabel.Size = new System.Drawing.Size(112, 13);
            this.smtpUserPswdLabel.TabIndex = 19;
            this.smtpUserPswdLabel.Text = "Пароль отправителя";
            //
            // authTypeComboBox
            //
            this.authTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authTypeComboBox.Enabled = false;
            this.authTypeComboBox.FormattingEnabled = true;
            this.authTypeComboBox.Location = new System.Drawing.Point(169, 239);
            this.authTypeComboBox.Name = "authTypeComboBox";
            this.authTypeComboBox.Size = new System.Drawing.Size(255, 21);
            this.authTypeComboBox.TabIndex = 20;
            this.authTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.AuthTypeComboBoxSelectedIndexChanged);
            //
            // authTypeLabel
            //
            this.authTypeLabel.AutoSize = true;
            this.authTypeLabel.Enabled = false;
            this.authTypeLabel.Location = new System.Drawing.Point(14, 242);
            this.authTypeLabel.Name = "authTypeLabel";
            this.authTypeLabel.Size = new System.Drawing.Size(112, 13);
            this.authTypeLabel.TabIndex = 21;
            this.authTypeLabel.Text = "Тип аутентификации";
            //
            // senderLabel
            //
            this.senderLabel.AutoSize = true;
            this.senderLabel.Enabled = false;
            this.senderLabel.Location = new System.Drawing.Point(14, 112);
            this.senderLabel.Name = "senderLabel";
            this.senderLabel.Size = new System.Drawing.Size(105, 13);
            this.senderLabel.TabIndex = 22;
            this.senderLabel.Text = "Адрес отправителя";
            //
            // senderTextBox
            //
            this.senderTextBox.Enabled = false;
            this.senderTextBox.Location = new System.Drawing.Point(169, 109);
            this.senderTextBox.Name = "senderTextBox";
            this.senderTextBox.Size = new System.Drawing.Size(255, 20);
            this.senderTextBox.TabIndex = 23;
            this.senderTextBox.TextChanged += new System.EventHandler(this.SenderTextBoxTextChanged);
            //
            // testMailButton
            //
            this.testMailButton.Enabled = false;
            this.testMailButton.Location = new System.Drawing.Point(7, 389);
            this.testMailButton.Name = "testMailButton";
            this.testMailButton.Size = new System.Drawing.Size(122, 34);
            this.testMailButton.TabIndex = 24;
            this.testMailButton.Text = "Отправить тестовое письмо";
            this.testMailButton.UseVisualStyleBackColor = true;
            this.testMailButton.Click += new System.EventHandler(this.TestMailButtonClick);
            //
            // warningDeltaLabel
            //
            this.warningDeltaLabel.AutoSize = true;
            this.warningDeltaLabel.Location = new System.Drawing.Point(15, 51);
            this.warningDeltaLabel.Name = "warningDeltaLabel";
            this.warningDeltaLabel.Size = new System.Drawing.Size(98, 26);
            this.warningDeltaLabel.TabIndex = 51;
            this.warningDeltaLabel.Text = "Период рассылки\r\nпредупреждений";
            //
            // warningDeltaTextBox
            //
            this.warningDeltaTextBox.Location = new System.Drawing.Point(169, 54);
            this.warningDeltaTextBox.Name = "warningDeltaTextBox";
            this.warningDeltaTextBox.Size = new System.Drawing.Size(140, 20);
            this.warningDeltaTextBox.TabIndex = 52;
            this.warningDeltaTextBox.TextChanged += new System.EventHandler(this.WarningPeriodTextBoxTextChanged);
            //
            // warningScaleComboBox
            //
            this.warningScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.warningScaleComboBox.FormattingEnabled = true;
            this.warningScaleComboBox.Location = new System.Drawing.Point(315, 53);
            this.warningScaleComboBox.Name = "warningScaleComboBox";
            this.warningScaleComboBox.Size = new System.Drawing.Size(109, 21);
            this.warningScaleComboBox.TabIndex = 53;
            this.warningScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.WarningScaleComboBoxSelectedIndexChanged);
            //
            // enableWebServiceCheckBox
            //
            this.enableWebServiceCheckBox.AutoSize = true;
            this.enableWebServiceCheckBox.Location = new System.Drawing.Point(19, 21);
            this.enableWebServiceCheckBox.Name = "enableWebServiceCheckBox";
            this.enableWebServiceCheckBox.Size = new System.Drawing.Size(135, 17);
            this.enableWebServiceCheckBox.TabIndex = 60;
            this.enableWebServiceCheckBox.Text = "Включить веб службу";
            this.enableWebServiceCheckBox.UseVisualStyleBackColor = true;
            this.enableWebServiceCheckBox.CheckedChanged += new System.EventHandler(this.EnableWebServiceCheckBoxCheckedChanged);
            //
            // webServiceAddressLabel
            //
            this.webServiceAddressLabel.AutoSize = true;
            this.webServiceAddressLabel.Enabled = false;
            this.webServiceAddressLabel.Location = new System.Drawing.Point(16, 41);
            this.webServiceAddressLabel.Name = "webServiceAddressLabel";
            this.webServiceAddressLabel.Size = new System.Drawing.Size(80, 13);
            this.webServiceAddressLabel.TabIndex = 61;
            this.webServiceAddressLabel.Text = "Адрес службы";
            //
            // webServiceAddressTextBox
            //
            this.webServiceAddressTextBox.Enabled = false;
            this.webServiceAddressTextBox.Location = new System.Drawing.Point(170, 38);
            this.webServiceAddressTextBox.Name = "webServiceAddressTextBox";
            this.webServiceAddressTextBox.Size = new System.Drawing.Size(255, 20);
            this.webServiceAddressTextBox.TabIndex = 62;
            //
            // smtpHeaderTextBox
            //
            this.smtpHeaderTextBox.Enabled = false;
            this.smtpHeaderTextBox.Location = new System.Drawing.Point(169, 83);
            this.smtpHeaderTextBox.Name = "smtpHeaderTextBox";
            this.smtpHeaderTextBox.Size = new System.Drawing.Size(255, 20);
            this.smtpHeaderTextBox.TabIndex = 64;
            this.smtpHeaderTextBox.TextChanged += new System.EventHandler(this.SmtpHeaderTextBoxTextChanged);
            //
            // smtpHeaderLabel
            //
            this.smtpHeaderLabel.AutoSize = true;
            this.smtpHeaderLabel.Enabled = false;
            this.smtpHeaderLabel.Location = new System.Drawing.Point(15, 86);
            this.smtpHeaderLabel.Name = "smtpHeaderLabel";
            this.smtpHeaderLabel.Size = new System.Drawing.Size(102, 13);
            this.smtpHeaderLabel.TabIndex = 63;
            this.smtpHeaderLabel.Text = "Заголовок письма";
            //
            // menuTabControl
            //
            this.menuTabControl.Controls.Add(this.mainTabPage);
            this.menuTabControl.Controls.Add(this.webServiceTabPage);
            this.menuTabControl.Controls.Add(this.mailTabPage);
            this.menuTabControl.Controls.Add(this.smsTabPage);
            this.menuTabControl.Controls.Add(this.mailLogTabPage);
            this.menuTabControl.Controls.Add(this.licenceTabPage);
            this.menuTabControl.Location = new System.Drawing.Point(3, 3);
            this.menuTabControl.Multiline = true;
            this.menuTabControl.Name = "menuTabControl";
            this.menuTabControl.SelectedIndex = 0;
            this.menuTabControl.Size = new System.Drawing.Size(448, 470);
            this.menuTabControl.TabIndex = 65;
            //
            // mainTabPage
            //
            this.mainTabPage.Controls.Add(this.exportConfigurationButton);
            this.mainTabPage.Controls.Add(this.ImportConfigurationButton);
            this.mainTabPage.Controls.Add(this.LoadTemplateButton);
            this.mainTabPage.Controls.Add(this.monitoringModeLabel);
            this.mainTabPage.Controls.Add(this.monitoringModeComboBox);
            this.mainTabPage.Controls.Add(this.testingDeltaTextBox);
            this.mainTabPage.Controls.Add(this.testingDeltaLabel);
            this.mainTabPage.Location = new System.Drawing.Point(4, 40);
            this.mainTabPage.Name = "mainTabPage";
            this.mainTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.mainTabPage.Size = new System.Drawing.Size(440, 426);
            this.mainTabPage.TabIndex = 0;
            this.mainTabPage.Text = "Основные настройки";
            this.mainTabPage.UseVisualStyleBackColor = true;
            //
            // exportConfigurationButton
            //
            this.exportConfigurationButton.Location = new System.Drawing.Point(167, 164);
            this.exportConfigurationButton.Name = "exportConfigurationButton";
            this.exportConfigurationButton.Size = new System.Drawing.Size(172, 23);
            this.exportConfigurationButton.TabIndex = 18;
            this.exportConfigurationButton.Text = "Экпортировать конфигурацию";
            this.exportConfigurationButton.UseVisualStyleBackColor = true;
            this.exportConfigurationButton.Click += new System.EventHandler(this.ExportConfigurationButtonClick);
            //
            // ImportConfigurationButton
            //
            this.ImportConfigurationButton.Location = new System.Drawing.Point(167, 135);
            this.ImportConfigurationButton.Name = "ImportConfigurationButton";
            this.ImportConfigurationButton.Size = new System.Drawing.Size(172, 23);
            this.ImportConfigurationButton.TabIndex = 17;
            this.ImportConfigurationButton.Text = "Импортировать конфигурацию";
            this.ImportConfigurationButton.UseVisualStyleBackColor = true;
            this.ImportConfigurationButton.Click += new System.EventHandler(this.ImportConfigurationButtonClick);
            //
            // LoadTemplateButton
            //
            this.LoadTemplateButton.Location = new System.Drawing.Point(167, 93);
            this.LoadTemplateButton.Name = "LoadTemplateButton";
            this.LoadTemplateButton.Size = new System.Drawing.Size(172, 23);
            this.LoadTemplateButton.TabIndex = 16;
            this.LoadTemplateButton.Text = "Загрузить шаблон";
            this.LoadTemplateButton.UseVisualStyleBackColor = true;
            this.LoadTemplateButton.Click += new System.EventHandler(this.LoadTemplateButtonClick);
            //
            // monitoringModeLabel
            //
            this.monitoringModeLabel.AutoSize = true;
            this.monitoringModeLabel.Location = new System.Drawing.Point(13, 58);
            this.monitoringModeLabel.Name = "monitoringModeLabel";
            this.monitoringModeLabel.Size = new System.Drawing.Size(111, 13);
            this.monitoringModeLabel.TabIndex = 15;
            this.monitoringModeLabel.Text = "Режим мониторинга";
            //
            // monitoringModeComboBox
            //
            this.monitoringModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.monitoringModeComboBox.FormattingEnabled = true;
            this.monitoringModeComboBox.Location = new System.Drawing.Point(167, 55);
            this.monitoringModeComboBox.Name = "monitoringModeComboBox";
            this.monitoringModeComboBox.Size = new System.Drawing.Size(172, 21);
            this.monitoringModeComboBox.TabIndex = 14;
            this.monitoringModeComboBox.SelectedIndexChanged += new System.EventHandler(this.MonitoringModeComboBoxSelectedIndexChanged);
            //
            // webServiceTabPage
            //
            this.webServiceTabPage.Controls.Add(this.restServiceHelpTextBox);
            this.webServiceTabPage.Controls.Add(this.webServiceAddressTextBox);
            this.webServiceTabPage.Controls.Add(this.enableWebServiceCheckBox);
            this.webServiceTabPage.Controls.Add(this.webServiceAddressLabel);
            this.webServiceTabPage.Location = new System.Drawing.Point(4, 40);
            this.webServiceTabPage.Name = "webServiceTabPage";
            this.webServiceTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.webServiceTabPage.Size = new System.Drawing.Size(440, 426);
            this.webServiceTabPage.TabIndex = 1;
            this.webServiceTabPage.Text = "Веб-служба";
            this.webServiceTabPage.UseVisualStyleBackColor = true;
            //
            // restServiceHelpTextBox
            //
            this.restServiceHelpTextBox.Location = new System.Drawing.Point(14, 74);
            this.restServiceHelpTextBox.Multiline = true;
            this.restServiceHelpTextBox.Name = "restServiceHelpTextBox";
            this.restServiceHelpTextBox.ReadOnly = true;
            this.restServiceHelpTextBox.Size = new System.Drawing.Size(411, 219);
            this.restServiceHelpTextBox.TabIndex = 63;
            this.restServiceHelpTextBox.Text = resources.GetString("restServiceHelpTextBox.Text");
            //
            // mailTabPage
            //
            this.mailTabPage.Controls.Add(this.heartBeatTextBoxStub);
            this.mailTabPage.Controls.Add(this.heartBeatLabel);
            this.mailTabPage.Controls.Add(this.heartBeatTextBox);
            this.mailTabPage.Controls.Add(this.enableMailCheckBox);
            this.mailTabPage.Controls.Add(this.testMailButton);
            this.mailTabPage.Controls.Add(this.smtpHeaderTextBox);
            this.mailTabPage.Controls.Add(this.sendToTextBox);
            this.mailTabPage.Controls.Add(this.smtpHeaderLabel);
            this.mailTabPage.Controls.Add(this.mailTryCountTextBox);
            this.mailTabPage.Controls.Add(this.smtpHostTextBox);
            this.mailTabPage.Controls.Add(this.smtpPortTextBox);
            this.mailTabPage.Controls.Add(this.smtpUserNameTextBox);
            this.mailTabPage.Controls.Add(this.smtpUserPswdTextBox);
            this.mailTabPage.Controls.Add(this.smtpEnableSllCheckBox);
            this.mailTabPage.Controls.Add(this.sendToLabel);
            this.mailTabPage.Controls.Add(this.warningScaleComboBox);
            this.mailTabPage.Controls.Add(this.mailTryCountLabel);
            this.mailTabPage.Controls.Add(this.warningDeltaTextBox);
            this.mailTabPage.Controls.Add(this.smtpHostLabel);
            this.mailTabPage.Controls.Add(this.warningDeltaLabel);
            this.mailTabPage.Controls.Add(this.smtpPortLabel);
            this.mailTabPage.Controls.Add(this.smtpUserNameLabel);
            this.mailTabPage.Controls.Add(this.smtpUserPswdLabel);
            this.mailTabPage.Controls.Add(this.authTypeComboBox);
            this.mailTabPage.Controls.Add(this.authTypeLabel);
            this.mailTabPage.Controls.Add(this.senderLabel);
            this.mailTabPage.Controls.Add(this.senderTextBox);
            this.mailTabPage.Location = new System.Drawing.Point(4, 40);
            this.mailTabPage.Name = "mailTabPage";
            this.mailTabPage.Size = new System.Drawing.Size(440, 426);
            this.mailTabPage.TabIndex = 2;
            this.mailTabPage.Text = "Настройка почтовой рассылки";
            this.mailTabPage.UseVisualStyleBackColor = true;
            //
            // heartBeatTextBoxStub
            //
            this.heartBeatTextBoxStub.Enabled = false;
            this.heartBeatTextBoxStub.Location = new System.Drawing.Point(256, 320);
            this.heartBeatTextBoxStub.Name = "heartBeatTextBoxStub";
            this.heartBeatTextBoxStub.ReadOnly = true;
            this.heartBeatTextBoxStub.Size = new System.Drawing.Size(43, 20);
            this.heartBeatTextBoxStub.TabIndex = 68;
            this.heartBeatTextBoxStub.Text = "минут";
            //
            // heartBeatLabel
            //
            this.heartBeatLabel.Enabled = false;
            this.heartBeatLabel.Location = new System.Drawing.Point(15, 315);
            this.heartBeatLabel.Name = "heartBeatLabel";
            this.heartBeatLabel.Size = new System.Drawing.Size(151, 34);
            this.heartBeatLabel.TabIndex = 67;
            this.heartBeatLabel.Text = "Период рассылки уведомлений об активности";
            this.toolTip1.SetToolTip(this.heartBeatLabel, "Служба рассылает сообщения по указанному периоду, сообщая о своей работоспособности");
            //
            // heartBeatTextBox
            //
            this.heartBeatTextBox.Location = new System.Drawing.Point(169, 320);
            this.heartBeatTextBox.Name = "heartBeatTextBox";
            this.heartBeatTextBox.Size = new System.Drawing.Size(91, 20);
            this.heartBeatTextBox.TabIndex = 66;
            this.toolTip1.SetToolTip(this.heartBeatTextBox, "Период рассылки. Если не указан - рассылка производится не будет.");
            //
            // smsTabPage
            //
            this.smsTabPage.Controls.Add(this.formatPluginTextBox);
            this.smsTabPage.Controls.Add(this.smsPlugInTextBox);
            this.smsTabPage.Controls.Add(this.smsPluginLabel);
            this.smsTabPage.Controls.Add(this.formatPluginLabel);
            this.smsTabPage.Controls.Add(this.selectPluginsButton);
            this.smsTabPage.Controls.Add(this.enableSmsCheckBox);
            this.smsTabPage.Controls.Add(this.smsPhoneNumberTextBox);
            this.smsTabPage.Controls.Add(this.smsPhoneNumberLabel);
            this.smsTabPage.Controls.Add(this.deleteSmsLogButton);
            this.smsTabPage.Controls.Add(this.editSmsLogButton);
            this.smsTabPage.Controls.Add(this.addSmsLogButton);
            this.smsTabPage.Controls.Add(this.smsLogListView);
            this.smsTabPage.Controls.Add(this.deleteSmsParamButton);
            this.smsTabPage.Controls.Add(this.editSmsParamButton);
            this.smsTabPage.Controls.Add(this.addSmsParamButton);
            this.smsTabPage.Controls.Add(this.smsSettingsListView);
            this.smsTabPage.Controls.Add(this.sendTestSmsButton);
            this.smsTabPage.Location = new System.Drawing.Point(4, 40);
            this.smsTabPage.Name = "smsTabPage";
            this.smsTabPage.Size = new System.Drawing.Size(440, 426);
            this.smsTabPage.TabIndex = 5;
            this.smsTabPage.Text = "Настройка СМС-рассылки";
            this.smsTabPage.UseVisualStyleBackColor = true;
            //
            // formatPluginTextBox
            //
            this.formatPluginTextBox.Location = new System.Drawing.Point(154, 52);
            this.formatPluginTextBox.Name = "formatPluginTextBox";
            this.formatPluginTextBox.ReadOnly = true;
            this.formatPluginTextBox.Size = new System.Drawing.Size(271, 20);
            this.formatPluginTextBox.TabIndex = 83;
            //
            // smsPlugInTextBox
            //
            this.smsPlugInTextBox.Location = new System.Drawing.Point(154, 78);
            this.smsPlugInTextBox.Name = "smsPlugInTextBox";
            this.smsPlugInTextBox.ReadOnly = true;
            this.smsPlugInTextBox.Size = new System.Drawing.Size(272, 20);
            this.smsPlugInTextBox.TabIndex = 82;
            //
            // smsPluginLabel
            //
            this.smsPluginLabel.AutoSize = true;
            this.smsPluginLabel.Location = new System.Drawing.Point(15, 81);
            this.smsPluginLabel.Name = "smsPluginLabel";
            this.smsPluginLabel.Size = new System.Drawing.Size(70, 13);
            this.smsPluginLabel.TabIndex = 81;
            this.smsPluginLabel.Text = "Плагин СМС";
            //
            // formatPluginLabel
            //
            this.formatPluginLabel.AutoSize = true;
            this.formatPluginLabel.Location = new System.Drawing.Point(14, 55);
            this.formatPluginLabel.Name = "formatPluginLabel";
            this.formatPluginLabel.Size = new System.Drawing.Size(134, 13);
            this.formatPluginLabel.TabIndex = 80;
            this.formatPluginLabel.Text = "Плагин форматирования";
            //
            // selectPluginsButton
            //
            this.selectPluginsButton.Location = new System.Drawing.Point(153, 104);
            this.selectPluginsButton.Name = "selectPluginsButton";
            this.selectPluginsButton.Size = new System.Drawing.Size(272, 37);
            this.selectPluginsButton.TabIndex = 79;
            this.selectPluginsButton.Text = "Выбор плагинов";
            this.selectPluginsButton.UseVisualStyleBackColor = true;
            this.selectPluginsButton.Click += new System.EventHandler(this.SelectPluginsButtonClick);
            //
            // enableSmsCheckBox
            //
            this.enableSmsCheckBox.AutoSize = true;
            this.enableSmsCheckBox.Checked = true;
            this.enableSmsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableSmsCheckBox.Location = new System.Drawing.Point(16, 3);
            this.enableSmsCheckBox.Name = "enableSmsCheckBox";
            this.enableSmsCheckBox.Size = new System.Drawing.Size(167, 17);
            this.enableSmsCheckBox.TabIndex = 78;
            this.enableSmsCheckBox.Text = "Включить СМС оповещение";
            this.enableSmsCheckBox.UseVisualStyleBackColor = true;
            this.enableSmsCheckBox.CheckedChanged += new System.EventHandler(this.EnableSmsCheckBoxCheckedChanged);
            //
            // smsPhoneNumberTextBox
            //
            this.smsPhoneNumberTextBox.Location = new System.Drawing.Point(154, 26);
            this.smsPhoneNumberTextBox.Name = "smsPhoneNumberTextBox";
            this.smsPhoneNumberTextBox.Size = new System.Drawing.Size(272, 20);
            this.smsPhoneNumberTextBox.TabIndex = 76;
            this.smsPhoneNumberTextBox.TextChanged += new System.EventHandler(this.SmsPhoneNumberTextBoxTextChanged);
            //
            // smsPhoneNumberLabel
            //
            this.smsPhoneNumberLabel.AutoSize = true;
            this.smsPhoneNumberLabel.Location = new System.Drawing.Point(13, 29);
            this.smsPhoneNumberLabel.Name = "smsPhoneNumberLabel";
            this.smsPhoneNumberLabel.Size = new System.Drawing.Size(126, 13);
            this.smsPhoneNumberLabel.TabIndex = 77;
            this.smsPhoneNumberLabel.Text = "Телефоны получателей";
            //
            // deleteSmsLogButton
            //
            this.deleteSmsLogButton.Location = new System.Drawing.Point(351, 382);
            this.deleteSmsLogButton.Name = "deleteSmsLogButton";
            this.deleteSmsLogButton.Size = new System.Drawing.Size(74, 23);
            this.deleteSmsLogButton.TabIndex = 75;
            this.deleteSmsLogButton.Text = "Удалить";
            this.deleteSmsLogButton.UseVisualStyleBackColor = true;
            this.deleteSmsLogButton.Click += new System.EventHandler(this.DeleteSmsLogButtonClick);
            //
            // editSmsLogButton
            //
            this.editSmsLogButton.Location = new System.Drawing.Point(187, 382);
            this.editSmsLogButton.Name = "editSmsLogButton";
            this.editSmsLogButton.Size = new System.Drawing.Size(75, 23);
            this.editSmsLogButton.TabIndex = 74;
            this.editSmsLogButton.Text = "Изменить";
            this.editSmsLogButton.UseVisualStyleBackColor = true;
            this.editSmsLogButton.Click += new System.EventHandler(this.EditSmsLogButtonClick);
            //
            // addSmsLogButton
            //
            this.addSmsLogButton.Location = new System.Drawing.Point(18, 382);
            this.addSmsLogButton.Name = "addSmsLogButton";
            this.addSmsLogButton.Size = new System.Drawing.Size(75, 23);
            this.addSmsLogButton.TabIndex = 73;
            this.addSmsLogButton.Text = "Добавить";
            this.addSmsLogButton.UseVisualStyleBackColor = true;
            this.addSmsLogButton.Click += new System.EventHandler(this.AddSmsLogButtonClick);
            //
            // smsLogListView
            //
            this.smsLogListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.monitoringLogs, this.smsEvents, this.smsDescriptions });
            this.smsLogListView.GridLines = true;
            this.smsLogListView.HideSelection = false;
            this.smsLogListView.Location = new System.Drawing.Point(18, 279);
            this.smsLogListView.MultiSelect = false;
            this.smsLogListView.Name = "smsLogListView";
            this.smsLogListView.Size = new System.Drawing.Size(410, 97);
            this.smsLogListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.smsLogListView.TabIndex = 72;
            this.smsLogListView.UseCompatibleStateImageBehavior = false;
            this.smsLogListView.View = System.Windows.Forms.View.Details;
            //
            // monitoringLogs
            //
            this.monitoringLogs.Text = "Журналы для мониторинга";
            this.monitoringLogs.Width = 174;
            //
            // smsEvents
            //
            this.smsEvents.Text = "Код события";
            this.smsEvents.Width = 82;
            //
            // smsDescriptions
            //
            this.smsDescriptions.Text = "Описание события";
            this.smsDescriptions.Width = 150;
            //
            // deleteSmsParamButton
            //
            this.deleteSmsParamButton.Location = new System.Drawing.Point(351, 247);
            this.deleteSmsParamButton.Name = "deleteSmsParamButton";
            this.deleteSmsParamButton.Size = new System.Drawing.Size(74, 26);
            this.deleteSmsParamButton.TabIndex = 71;
            this.deleteSmsParamButton.Text = "Удалить";
            this.deleteSmsParamButton.UseVisualStyleBackColor = true;
            this.deleteSmsParamButton.Click += new System.EventHandler(this.DeleteSmsParamButtonClick);
            //
            // editSmsParamButton
            //
            this.editSmsParamButton.Location = new System.Drawing.Point(187, 249);
            this.editSmsParamButton.Name = "editSmsParamButton";
            this.editSmsParamButton.Size = new System.Drawing.Size(75, 23);
            this.editSmsParamButton.TabIndex = 70;
            this.editSmsParamButton.Text = "Изменить";
            this.editSmsParamButton.UseVisualStyleBackColor = true;
            this.editSmsParamButton.Click += new System.EventHandler(this.EditSmsParamButtonClick);
            //
            // addSmsParamButton
            //
            this.addSmsParamButton.Location = new System.Drawing.Point(18, 249);
            this.addSmsParamButton.Name = "addSmsParamButton";
            this.addSmsParamButton.Size = new System.Drawing.Size(75, 23);
            this.addSmsParamButton.TabIndex = 69;
            this.addSmsParamButton.Text = "Добавить";
            this.addSmsParamButton.UseVisualStyleBackColor = true;
            this.addSmsParamButton.Click += new System.EventHandler(this.AddSmsParamButtonClick);
            //
            // smsSettingsListView
            //
            this.smsSettingsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeader4, this.columnHeader5 });
            this.smsSettingsListView.GridLines = true;
            this.smsSettingsListView.HideSelection = false;
            this.smsSettingsListView.Location = new System.Drawing.Point(15, 147);
            this.smsSettingsListView.MultiSelect = false;
            this.smsSettingsListView.Name = "smsSettingsListView";
            this.smsSettingsListView.Size = new System.Drawing.Size(410, 96);
            this.smsSettingsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.smsSettingsListView.TabIndex = 68;
            this.smsSettingsListView.UseCompatibleStateImageBehavior = false;
            this.smsSettingsListView.View = System.Windows.Forms.View.Details;
            //
            // columnHeader4
            //
            this.columnHeader4.Text = "Имя параметра СМС-плагина";
            this.columnHeader4.Width = 259;
            //
            // columnHeader5
            //
            this.columnHeader5.Text = "Значение параметра";
            this.columnHeader5.Width = 147;
            //
            // sendTestSmsButton
            //
            this.sendTestSmsButton.Location = new System.Drawing.Point(15, 104);
            this.sendTestSmsButton.Name = "sendTestSmsButton";
            this.sendTestSmsButton.Size = new System.Drawing.Size(123, 37);
            this.sendTestSmsButton.TabIndex = 0;
            this.sendTestSmsButton.Text = "Отправить тестовое сообщение";
            this.sendTestSmsButton.UseVisualStyleBackColor = true;
            this.sendTestSmsButton.Click += new System.EventHandler(this.SendTestSmsButtonClick);
            //
            // mailLogTabPage
            //
            this.mailLogTabPage.Controls.Add(this.deleteLogButton);
            this.mailLogTabPage.Controls.Add(this.editLogButton);
            this.mailLogTabPage.Controls.Add(this.addMonitoringLogButton);
            this.mailLogTabPage.Controls.Add(this.logsListView);
            this.mailLogTabPage.Controls.Add(this.WarningMailLogStabTextBox);
            this.mailLogTabPage.Location = new System.Drawing.Point(4, 40);
            this.mailLogTabPage.Name = "mailLogTabPage";
            this.mailLogTabPage.Size = new System.Drawing.Size(440, 426);
            this.mailLogTabPage.TabIndex = 3;
            this.mailLogTabPage.Text = "Настройка мониторинга журналов";
            this.mailLogTabPage.UseVisualStyleBackColor = true;
            //
            // deleteLogButton
            //
            this.deleteLogButton.Location = new System.Drawing.Point(351, 225);
            this.deleteLogButton.Name = "deleteLogButton";
            this.deleteLogButton.Size = new System.Drawing.Size(74, 23);
            this.deleteLogButton.TabIndex = 67;
            this.deleteLogButton.Text = "Удалить";
            this.deleteLogButton.UseVisualStyleBackColor = true;
            this.deleteLogButton.Click += new System.EventHandler(this.DeleteLogButtonClick);
            //
            // editLogButton
            //
            this.editLogButton.Location = new System.Drawing.Point(183, 225);
            this.editLogButton.Name = "editLogButton";
            this.editLogButton.Size = new System.Drawing.Size(75, 23);
            this.editLogButton.TabIndex = 66;
            this.editLogButton.Text = "Изменить";
            this.editLogButton.UseVisualStyleBackColor = true;
            this.editLogButton.Click += new System.EventHandler(this.EditLogButoonClick);
            //
            // addMonitoringLogButton
            //
            this.addMonitoringLogButton.Location = new System.Drawing.Point(15, 225);
            this.addMonitoringLogButton.Name = "addMonitoringLogButton";
            this.addMonitoringLogButton.Size = new System.Drawing.Size(75, 23);
            this.addMonitoringLogButton.TabIndex = 65;
            this.addMonitoringLogButton.Text = "Добавить";
            this.addMonitoringLogButton.UseVisualStyleBackColor = true;
            this.addMonitoringLogButton.Click += new System.EventHandler(this.AddMonitoringLogButtonClick);
            //
            // logsListView
            //
            this.logsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.monitoringLogColumnHeader, this.monitoringLogExeptionColumnHeader1 });
            this.logsListView.GridLines = true;
            this.logsListView.HideSelection = false;
            this.logsListView.Location = new System.Drawing.Point(16, 16);
            this.logsListView.MultiSelect = false;
            this.logsListView.Name = "logsListView";
            this.logsListView.Size = new System.Drawing.Size(410, 200);
            this.logsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.logsListView.TabIndex = 64;
            this.logsListView.UseCompatibleStateImageBehavior = false;
            this.logsListView.View = System.Windows.Forms.View.Details;
            //
            // monitoringLogColumnHeader
            //
            this.monitoringLogColumnHeader.Text = "Журналы для мониторинга";
            this.monitoringLogColumnHeader.Width = 260;
            //
            // monitoringLogExeptionColumnHeader1
            //
            this.monitoringLogExeptionColumnHeader1.Text = "Исключения";
            this.monitoringLogExeptionColumnHeader1.Width = 145;
            //
            // WarningMailLogStabTextBox
            //
            this.WarningMailLogStabTextBox.Location = new System.Drawing.Point(15, 254);
            this.WarningMailLogStabTextBox.Multiline = true;
            this.WarningMailLogStabTextBox.Name = "WarningMailLogStabTextBox";
            this.WarningMailLogStabTextBox.ReadOnly = true;
            this.WarningMailLogStabTextBox.Size = new System.Drawing.Size(411, 147);
            this.WarningMailLogStabTextBox.TabIndex = 60;
            this.WarningMailLogStabTextBox.Text = "Для мониторинга журналов небходимо включить отправку отчётов на вкладке \"Настройка почтовой рассылки\".";
            this.WarningMailLogStabTextBox.Visible = false;
            //
            // licenceTabPage
            //
            this.licenceTabPage.Controls.Add(this.deleteLicenceButton);
            this.licenceTabPage.Controls.Add(this.LicenceListView);
            this.licenceTabPage.Controls.Add(this.addLicenceButton);
            this.licenceTabPage.Location = new System.Drawing.Point(4, 40);
            this.licenceTabPage.Name = "licenceTabPage";
            this.licenceTabPage.Size = new System.Drawing.Size(440, 426);
            this.licenceTabPage.TabIndex = 4;
            this.licenceTabPage.Text = "Лицензия";
            this.licenceTabPage.UseVisualStyleBackColor = true;
            //
            // deleteLicenceButton
            //
            this.deleteLicenceButton.Location = new System.Drawing.Point(96, 382);
            this.deleteLicenceButton.Name = "deleteLicenceButton";
            this.deleteLicenceButton.Size = new System.Drawing.Size(74, 23);
            this.deleteLicenceButton.TabIndex = 70;
            this.deleteLicenceButton.Text = "Удалить";
            this.deleteLicenceButton.UseVisualStyleBackColor = true;
            this.deleteLicenceButton.Click += new System.EventHandler(this.DeleteLicenceButtonClick);
            //
            // LicenceListView
            //
            this.LicenceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
            this.LicenceListView.GridLines = true;
            this.LicenceListView.HideSelection = false;
            this.LicenceListView.Location = new System.Drawing.Point(15, 16);
            this.LicenceListView.MultiSelect = false;
            this.LicenceListView.Name = "LicenceListView";
            this.LicenceListView.Size = new System.Drawing.Size(410, 351);
            this.LicenceListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.LicenceListView.TabIndex = 68;
            this.LicenceListView.UseCompatibleStateImageBehavior = false;
            this.LicenceListView.View = System.Windows.Forms.View.Details;
            //
            // columnHeader1
            //
            this.columnHeader1.Text = "Ключ лицензии";
            this.columnHeader1.Width = 169;
            //
            // columnHeader2
            //
            this.columnHeader2.Text = "Лицензия";
            this.columnHeader2.Width = 136;
            //
            // columnHeader3
            //
            this.columnHeader3.Text = "Срок действия";
            this.columnHeader3.Width = 101;
            //
            // addLicenceButton
            //
            this.addLicenceButton.Location = new System.Drawing.Point(15, 382);
            this.addLicenceButton.Name = "addLicenceButton";
            this.addLicenceButton.Size = new System.Drawing.Size(75, 23);
            this.addLicenceButton.TabIndex = 69;
            this.addLicenceButton.Text = "Добавить";
            this.addLicenceButton.UseVisualStyleBackColor = true;
            this.addLicenceButton.Click += new System.EventHandler(this.AddLicenceButtonClick);
            //
            // toolTip1
            //
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 100;
            //
            // ConfigurationControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.menuTabControl);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Name = "ConfigurationControl";
            this.Size = new System.Drawing.Size(455, 505);
            this.menuTabControl.ResumeLayout(false);
            this.mainTabPage.ResumeLayout(false);
            this.mainTabPage.PerformLayout();
            this.webServiceTabPage.ResumeLayout(false);
            this.webServiceTabPage.PerformLayout();
            this.mailTabPage.ResumeLayout(false);
            this.mailTabPage.PerformLayout();
            this.smsTabPage.ResumeLayout(false);
            this.smsTabPage.PerformLayout();
            this.mailLogTabPage.ResumeLayout(false);
            this.mailLogTabPage.PerformLayout();
            this.licenceTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
