/*
 * Implements a reachability test for one HTTP or HTTPS address, together with its settings editor.
 * The configuration constructor reads the address and a timeout in seconds, then prepares an
 * HttpClient that Test reuses on every run. Subclasses name the URL key and supply the description
 * text. The parameterless constructor only builds the controls. LoadData fills those controls from
 * the scope node's configuration, and SaveButtonClick validates them and writes them back through
 * that node.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NortaVio.DSS.Common.Utils.Extensions;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using View = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test {
	[TypeDescriptionProvider(typeof (TestBase.AbstractControlDescriptionProvider<HttpAvailabilityBase, UserControl>))]
	partial class HttpAvailabilityBase : TestBase {
		#region Поля

		/// <summary>
		/// Таймаут запроса
		/// </summary>
		private int timeout;
		
		/// <summary>
		/// Таймаут запроса по умолчанию
		/// </summary>
		private const int DefaultTimeout = 100;
		
		/// <summary>
		/// Адрес сервиса
		/// </summary>
		private readonly string linkAddress;

		/// <summary>
		/// Экземпляр клиента для HTTP-запросов
		/// </summary>
		private readonly System.Net.Http.HttpClient httpClient;
		#endregion

		/// <summary>
		/// Subclasses supply the text for the read-only description box and the configuration key
		/// that holds the service address. The constructor, LoadData and SaveButtonClick all use
		/// this key.
		/// </summary>
		public abstract string GetFriendlyDescription();
		public abstract string GetUrlParamStringName();

		public HttpAvailabilityBase(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration) {
			try {
				// The timeout is in seconds, with DefaultTimeout passed as the fallback. It later
				// sets both HttpClient.Timeout and the cancellation delay in Test.
				TryGetIntValueFromConfig(testConfiguration, GetTimeOutParamStringName(), out timeout, DefaultTimeout);
				GetStringValueFromConfig(testConfiguration, GetUrlParamStringName(), out linkAddress);

				Uri tmpUri;
				if (!(Uri.TryCreate(linkAddress, UriKind.Absolute, out tmpUri)
				      && (tmpUri.Scheme == Uri.UriSchemeHttp || tmpUri.Scheme == Uri.UriSchemeHttps))) {
					throw new ArgumentException(string.Format(Resources.ParamIsNotValidUriError, GetUrlParamStringName ()));
				}

				httpClient = new System.Net.Http.HttpClient();
				httpClient.Timeout = TimeSpan.FromSeconds(timeout);
			}
			catch (Exception ex) {
				// Any failure, including the address check above, is rethrown as a plain Exception
				// whose text embeds the inner message. Callers therefore see one exception type
				// for bad parameters.
				throw new Exception(string.Format(Resources.TestParamsError, ex.Message));
			}
		}

		/// <summary>
		/// Builds the designer controls used by LoadData and SaveButtonClick. The configuration
		/// constructor does not call InitializeComponent.
		/// </summary>
		public HttpAvailabilityBase () {
			InitializeComponent();
		}
		
		/// <summary>
		/// Получить имя параметра таймаута HTTP-запроса в сериализованной конфигурации
		/// </summary>
		/// <returns></returns>
		public virtual string GetTimeOutParamStringName () {
			return "TimeOut";
		}
		
		/// <summary>
		/// Инициализация теста. Тест предполагает подключение к указанному в конфигурации ресурсу
		/// </summary>
		/// <param name="cancellationToken">токен прерывания</param>
		public override async Task InitAsync(CancellationToken? cancellationToken = null) {
			// A separate client without the configured timeout sends one warm-up GET. The response
			// is discarded and every exception is swallowed, so initialization completes even when
			// the service is down.
			System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
			try {
				if (cancellationToken.HasValue) {
					await client.GetAsync(linkAddress, cancellationToken.Value).ConfigureAwait(continueOnCapturedContext: false);
				}
				else {
					await client.GetAsync(linkAddress).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (System.Net.Http.HttpRequestException) {
				// Не интересует, выдаёт ошибку, но соединение установить удалось
			}
			catch (Exception) {
				// Обработку недоступности на тесте не учитываем
			}
		}

		/// <summary>
		///     Запустить тест.
		/// </summary>
		public override void Test() {
			CancellationTokenSource cancellationTokenSource;
			try {
				// The token fires after the same number of seconds as HttpClient.Timeout,
				// converted to milliseconds. For example, the default 100 becomes 100000 ms.
				cancellationTokenSource = new CancellationTokenSource(timeout*1000);
				// A non-success status is turned into an exception. It then lands in the general
				// catch below and is recorded like a connection failure.
				if (!AsyncHelper.RunSync(() => httpClient.GetAsync(linkAddress, cancellationTokenSource.Token)).IsSuccessStatusCode) {
					throw new Exception(Resources.ServiceNotRespond);
				}
				Result.Completed = true;
			}
			catch (OperationCanceledException e) {
				ExceptionList.Add(new Exception(string.Format(Resources.SvcConnectionTestError,
					"[" + linkAddress + "]: Запрос завершён по таймауту: " +
					e.Message)));
				Result.Completed = false;
			}
			catch (Exception e) {
				ExceptionList.Add(
					new Exception(string.Format(Resources.SvcConnectionTestError, "[" + linkAddress + "]: " + e.Message)));
				Result.Completed = false;
			}
		}

		/// <summary>
		///     Загрузить данные теста.
		/// </summary>
		public override void LoadData() {
			// Settings come from the scope node behind the parent view, which must implement
			// ITestNode.
			TestConfiguration tmpTestData = ((ITestNode) ((View) ParentFormView).ScopeNode).GetTestData();

			testDescriptionTextBox.Text = GetFriendlyDescription();

			// Если есть конфигурация - попытаться её загрузить
			// Если нет - установить статус "Заполните недостающие параметры"
			if (tmpTestData.TestParams.Count != 0) {
				string url;
				if (TryGetStringValueFromConfig(tmpTestData,GetUrlParamStringName (), out url, string.Empty)) {
					httpAvailabilityBaseBox.Text = url;
				}

				int timeOut;
				TryGetIntValueFromConfig(tmpTestData, GetTimeOutParamStringName(),  out timeOut, DefaultTimeout);
				timeoutTextBox.Text = timeOut.ToString();

				// This is set after both boxes are filled. Assigning their text can raise
				// TextChanged, whose handlers mark the status Changed, and this line overwrites
				// that with Loaded.
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
			}
			else {
				statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
			}

			testTypeLabel.Text = GetTestDisplayName();
		}

		/// <summary>
		///     Изменено имя представления теста.
		/// </summary>
		/// <param name="sender">
		///     Источник событий.
		/// </param>
		/// <param name="e">
		///     Аргументы события.
		/// </param>
		private void NameTestBoxTextChanged(object sender, EventArgs e) {
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}

		/// <summary>
		///     Изменён таймаут теста.
		/// </summary>
		/// <param name="sender">
		///     Источник событий.
		/// </param>
		/// <param name="e">
		///     Аргументы события.
		/// </param>
		private void TimeoutTextBoxTextChanged(object sender, EventArgs e) {
			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
		}

		/// <summary>
		///     Обработчик нажатия кнопки "Сохранить".
		/// </summary>
		/// <param name="sender">
		///     Источник событий.
		/// </param>
		/// <param name="e">
		///     Аргументы события.
		/// </param>
		private void SaveButtonClick(object sender, EventArgs e) {
			int timeoutValue;
			// Only a positive integer is accepted. Values such as "0", "-5" or "abc" show an error
			// giving the range 1 to int.MaxValue, and nothing is saved.
			if (!(int.TryParse(timeoutTextBox.Text, out timeoutValue) && (timeoutValue > 0))) {
				MessageBox.Show(string.Format(Resources.InvalidParamValue, timeoutTextBox.Text, 1, int.MaxValue),
					Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			httpAvailabilityBaseBox.Text.Trim();
			Uri tmpUri;
			if (!(Uri.TryCreate(httpAvailabilityBaseBox.Text, UriKind.Absolute, out tmpUri)
				&& (tmpUri.Scheme == Uri.UriSchemeHttp || tmpUri.Scheme == Uri.UriSchemeHttps))) {
				MessageBox.Show(Resources.WrongServiceAddress, Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			ITestNode tmpTestNode = (ITestNode) ((View) ParentFormView).ScopeNode;
			// A fresh configuration is built, holding only the node's name, this test's type name,
			// the trimmed address and the timeout text as typed.
			TestConfiguration tmpTestconfiguration = new TestConfiguration ();
			tmpTestconfiguration.TestName = tmpTestNode.GetName();
			tmpTestconfiguration.TestType = GetConfigurationTypeName();

			tmpTestconfiguration.TestParams.Add(GetUrlParamStringName (), httpAvailabilityBaseBox.Text.Trim());
			tmpTestconfiguration.TestParams.Add(GetTimeOutParamStringName(), timeoutTextBox.Text);

			statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

			tmpTestNode.LoadTestData(tmpTestconfiguration);
		}
	}
}
