using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
	/// <summary>
	/// Форма, отвечающая за добавление нового журнала и исключений.
	/// </summary>
	public partial class AddMonitoringLogForm : Form
	{
		/// <summary>
		/// LogType has to be declared above the static instances, because static initializers run
		/// in textual order and each constructor adds itself to it. A repeated display name makes
		/// Add throw while the type initializes.
		/// </summary>
		private sealed class MonitoringLog
		{
			/// <summary>
			/// Словарь "Отображаемое имя-журнал"
			/// </summary>
			private static readonly Dictionary<string, MonitoringLog> LogType = new Dictionary<string, MonitoringLog>();

			/// <summary>
			/// Журнал Центра Мониторинга (Отображение журналов мониторинга).
			/// </summary>
			public static readonly MonitoringLog HealthMonitorLog = new MonitoringLog(
				"Журнал Центра Мониторинга", "NortaVio-DSS-HealthMonitor/Admin");

			/// <summary>
			/// Журнал Сервиса подписи.
			/// </summary>
			public static readonly MonitoringLog SsLog = new MonitoringLog(
				"Журнал Сервиса Подписи DSS", "NortaVio-DSS-SignServer/Admin");

			/// <summary>
			/// Журнал Центра Идентификации.
			/// </summary>
			public static readonly MonitoringLog StsLog = new MonitoringLog(
				"Журнал Центра Идентификации DSS", "NortaVio-DSS-IdentityService/Admin");

			/// <summary>
			/// Журнал Пользовательского Интерфейса.
			/// </summary>
			public static readonly MonitoringLog FeLog = new MonitoringLog(
				"Журнал Веб-интерфейса DSS", "NortaVio-DSS-Frontend/Admin");

			/// <summary>
			/// Журнал Сервиса Верификации Подписи.
			/// </summary>
			public static readonly MonitoringLog SvsLog = new MonitoringLog(
				"Журнал Сервиса Проверки Подписи", "NortaVio-SVS-VerificationService/Admin");

			/// <summary>
			/// Журнал myDSS Web api.
			/// </summary>
			public static readonly MonitoringLog MyDssLog = new MonitoringLog(
				"Журнал myDSS", "NortaVio-DSS-MyDssServer/Admin");

			/// <summary>
			/// Журнал Сервиса аналитики.
			/// </summary>
			public static readonly MonitoringLog AnalyticsLog = new MonitoringLog(
				"Журнал Сервиса Аудита DSS", "NortaVio-DSS-Analytics/Admin");

			public static readonly MonitoringLog DocumentStoreLog = new MonitoringLog(
				"Журнал Хранилища документов DSS", "NortaVio-DSS-DocumentStore/Admin");

			/// <summary>
			/// Журнал Приложения (отображение на вкладке журналов).
			/// </summary>
			public static readonly MonitoringLog ApplicationLog = new MonitoringLog(
				"Журнал приложений Windows (Приложение)", "application");

			/// <summary>
			/// Системный журнал(отображение на вкладке журналов).
			/// </summary>
			public static readonly MonitoringLog SystemLog = new MonitoringLog(
				"Системный журнал Windows (Система)", "system");

			/// <summary>
			/// OCSP log (отображение на вкладке журналов).
			/// </summary>
			public static readonly MonitoringLog OcspLog = new MonitoringLog(
				"Журнал OCSP-службы", "CPOCSP");

			/// <summary>
			/// TSP log (отображение на вкладке журналов).
			/// </summary>
			public static readonly MonitoringLog TspLog = new MonitoringLog(
				"Журнал TSP-службы", "CPTSP");

			/// <summary>
			/// Журнал myDSS API Gateway (отображение на вкладке журналов).
			/// </summary>
			public static readonly MonitoringLog MdagLog = new MonitoringLog(
				"Журнал myDSS API Gateway", "NortaVio-DSS-MyDssApiGateway/Admin");

			/// <summary>
			/// Журнал по умолчанию
			/// </summary>
			public static readonly MonitoringLog GeneralLog = new MonitoringLog("Произвольный журнал", string.Empty);

			/// <summary>
			/// Отображаемое имя журнала
			/// </summary>
			public string LogDisplayName { get; }

			/// <summary>
			///	Настоящее имя журнала 
			/// </summary>
			public string LogActualName { get; }

			private MonitoringLog(string displayName, string actualName, bool addToList = true)
			{
				LogDisplayName = displayName;
				LogActualName = actualName;
				if (addToList)
				{
					MonitoringLog.LogType.Add(displayName, this);
				}
			}

			/// <summary>
			/// Возвращает журнал по его настоящему имени.
			/// </summary>
			/// <param name="name"></param>
			/// <returns></returns>
			public static MonitoringLog GetLogByRealName(string name)
			{
				try
				{
					return MonitoringLog.LogType.Values.First(v => v.LogActualName == name);
				}
				catch (InvalidOperationException)
				{
					// First throws when no name matches. The fallback uses GeneralLog's display
					// name but is not registered, so it is never added to the combo box.
					return new MonitoringLog(GeneralLog.LogDisplayName, name, false);
				}
			}

			public static MonitoringLog GetLogByDisplayName(string displayName)
			{
				if (LogType.ContainsKey(displayName))
				{
					return LogType[displayName];
				}

				return new MonitoringLog(GeneralLog.LogDisplayName, displayName, false);
			}

			public static List<MonitoringLog> GetAllLogTypes()
			{
				List<MonitoringLog> logList = new List<MonitoringLog>();
				logList.AddRange(LogType.Values);
				return logList;
			}

			public override string ToString()
			{
				return LogDisplayName;
			}
		}

		private readonly bool isEditing;
		private readonly bool inputDescription;
		private readonly ListView.ListViewItemCollection logCollection;

		/// <summary>
		/// Конструктор для изменения существующего журнала.
		/// </summary>
		/// <param name="logName">Название журнала.</param>
		/// <param name="logExceptions">Исключения.</param>
		/// <param name="collection">Коллекция журналов.</param>
#pragma warning disable CA1062 // Validate arguments of public methods
		public AddMonitoringLogForm(string logName, string logExceptions, ListView.ListViewItemCollection collection, String eventIdLabelName = "Исключения", String logDescription = null)
			: this(collection, eventIdLabelName, logDescription != null)
		{
			var log = MonitoringLog.GetLogByRealName(logName);
			// MonitoringLog does not override Equals, so IndexOf finds only the registered
			// instances. A fallback from GetLogByRealName gives -1.
			int dropItemIndex = availableLogTypesComboBox.Items.IndexOf(log);
			if (dropItemIndex == -1)
			{
				// Setting SelectedIndex raises SelectedIndexChanged, which clears logNameTextBox,
				// so the custom name must be assigned after it.
				availableLogTypesComboBox.SelectedIndex =
					availableLogTypesComboBox.Items.IndexOf(MonitoringLog.GeneralLog);
				logNameTextBox.Text = logName;
			}
			else
			{
				availableLogTypesComboBox.SelectedIndex = dropItemIndex;
			}

			logExceptionsTextBox.Text = logExceptions;

			if (logDescription != null)
			{
				eventDescriptionTestBox.Text = logDescription;
			}

			Text = "Изменить журнал";
			addButton.Text = "Изменить";
			// In edit mode the log type is locked and the title bar has no close button.
			availableLogTypesComboBox.Enabled = false;
			ControlBox = false;
			isEditing = true;
		}
#pragma warning restore CA1062 // Validate arguments of public methods

		/// <summary>
		/// Конструктор для создания нового журнала и исключения.
		/// </summary>
		/// <param name="collection">Коллекция журналов.</param>
#pragma warning disable CA1062 // Validate arguments of public methods
		public AddMonitoringLogForm(ListView.ListViewItemCollection collection, string eventIdLabelName = "Исключения", bool showDescription = false)
		{
			InitializeComponent();

			SetLogs();
			logCollection = collection;
			if (!showDescription)
			{
				eventDescriptionLabel.Enabled = false;
				eventDescriptionTestBox.Enabled = false;
			}

			inputDescription = showDescription;
			logExeptionsLabel.Text = eventIdLabelName;
		}
#pragma warning restore CA1062 // Validate arguments of public methods

		/// <summary>
		/// Установка перечня журналов.
		/// </summary>
		private void SetLogs()
		{
			foreach (MonitoringLog logType in MonitoringLog.GetAllLogTypes())
			{
				availableLogTypesComboBox.Items.Add(logType);
			}
			// устанавливаем элемент выбранным по умолчанию
			if (availableLogTypesComboBox.Items.Count != 0)
			{
				// This already raises SelectedIndexChanged, so the controls from
				// InitializeComponent must exist before SetLogs.
				availableLogTypesComboBox.SelectedIndex = 0;
			}
		}

		private void AvailableTestsComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// This is a reference comparison with the single GeneralLog instance.
			if (availableLogTypesComboBox.SelectedItem == MonitoringLog.GeneralLog)
			{
				// у исключения имя последнее, у поля должна быть достпуность
				ChangeManulaLogNameAvailability(true);
				logNameTextBox.Text = string.Empty;
			}
			else
			{
				ChangeManulaLogNameAvailability(false);
				logNameTextBox.Text = ((MonitoringLog)availableLogTypesComboBox.SelectedItem).LogActualName;
			}
		}

		// Переключает доступность текстбокса на форме перед добавлением журнала.
		private void ChangeManulaLogNameAvailability(bool availability)
		{
			logNameTextBox.Enabled = availability;
		}

		private void AddButtonClick(object sender, EventArgs e)
		{
			string logName;
			if (availableLogTypesComboBox.SelectedItem == MonitoringLog.GeneralLog)
			{
				// Only an empty name is rejected; a name made only of spaces passes.
				if (logNameTextBox.Text == string.Empty)
				{
					MessageBox.Show(this, "Указанно некорретное имя журнала", "Ошибка",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				logName = logNameTextBox.Text;
			}
			else
			{
				logName = ((MonitoringLog)availableLogTypesComboBox.SelectedItem).LogActualName;
			}

			// проверка на то, что такой журнал уже есть в списке и мы не его изменяем, а заводим заного.
			if (!isEditing && ! inputDescription)
			{
#pragma warning disable CA2000 // Dispose objects before losing scope
				foreach (var eventIdList in from ListViewItem item in logCollection select item.SubItems)
				{
					if (eventIdList[0].Text == logName)
					{
						MessageBox.Show(this, "Указанный журнал уже добавлен", "Ошибка", MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return;
					}
				}
#pragma warning restore CA2000 // Dispose objects before losing scope
			}

			// Example: "12, abc;7" is stored as "12; 7". Input with no valid IDs stores an empty
			// string.
			var realExceptions = string.Join("; ", SplitExceptionIDs(logExceptionsTextBox.Text));

			string[] row;
			if (!inputDescription)
			{ 
				row = new[] { logName, realExceptions };
			}
			else
			{
				row = new[] { logName, realExceptions, eventDescriptionTestBox.Text };
			}
			
			ListViewItem newItem = new ListViewItem(row);
			// Both add and edit mode append a new row; this method never removes or replaces a
			// row.
			logCollection.Add(newItem);
			Close();
		}

		public List<string> SplitExceptionIDs(string exceptions)
		{
			if (string.IsNullOrEmpty(exceptions))
			{
				return new List<string>();
			}

			List<string> exceptionsList =
				exceptions.Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();

			// convert to int and back to string
#pragma warning disable CA1806 // Do not ignore method results
			int tmp = 0;
			// The Where and Select run one element at a time, so Select reads the tmp that
			// TryParse just set for that same element; putting ToList between them would give
			// every entry the last parsed value. Example: "12, abc;7 +5 007" becomes
			// ["12","7","5","7"]. Duplicates stay, and numbers outside the int range are dropped.
			return exceptionsList.Where(s => int.TryParse(s, out tmp)).Select(str => tmp).ToList()
				.ConvertAll(e => e.ToString());
#pragma warning restore CA1806 // Do not ignore method results
		}
	}
}
