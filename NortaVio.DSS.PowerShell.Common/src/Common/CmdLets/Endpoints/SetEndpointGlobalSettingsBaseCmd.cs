/*
 * Changes the endpoint global settings: the receive and send timeouts in seconds and the maximum
 * message size in bytes. Only the parameters actually given are applied, because write-only
 * properties store them in nullable fields that stay null otherwise. A new message size is also
 * pushed to the IIS manager through SetEndpointSettings. The configuration is then saved, and the
 * resulting settings are written to the pipeline.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Endpoints
{
	/// <summary>
	/// Базовый класс для командлетов задания общих настроек конечных точек подключения шлюза.
	/// </summary>
	[AdministratorPermission]
	public class SetEndpointGlobalSettingsBaseCmd : PSCmdletBase
	{
		internal IInstanceConfigurationManager cfgMgr;

		/// <summary>
		/// Параметр указывает максимальное время получения сообщения в секундах.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Максимальное время получения сообщения в секундах")]
		[ValidateRange(0, Int32.MaxValue)]
		public int MaxRecieveTimeOut {
			// The setter fills a nullable field, so HasValue later tells whether the parameter was
			// bound.
			set { maxRecieveTimeOut = value; }
		}

		/// <summary>
		/// Параметр указывает максимальное время отправки сообщения в секундах.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Максимальное время отправки сообщения в секундах")]
		[ValidateRange(0, Int32.MaxValue)]
		public int MaxSendTimeOut {
			set { maxSendTimeOut = value; }
		}

		/// <summary>
		/// Параметр максимальное размер сообщения в байтах.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Максимальный размер сообщения в байтах")]
		[ValidateRange(1 * 524288, Int32.MaxValue)]
		[Alias("maxsize")]
		public int MaxMessageSize {
			// ValidateRange already refuses anything below 524288 bytes (512 KiB) before this
			// setter runs.
			set { maxMessageSize = value; }
		}

		/// <summary>
		/// Null means "leave unchanged"; the same holds for both timeout fields.
		/// </summary>
		private int? maxMessageSize;
		private int? maxRecieveTimeOut;
		private int? maxSendTimeOut;

		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Endpoint;

		/// <summary>
		/// Вервращает или задаёт имя целевой конфигуруемой службы.
		/// </summary>
		protected virtual string ServiceConfigurationName => null;

		protected override void BeginProcessingOverride()
		{
			cfgMgr = GetManager<IInstanceConfigurationManager>(ServiceConfigurationName);
			if (cfgMgr == null) {
				throw new CustomFatalException($"Сервис контейнер не содержит объект типа {typeof(IInstanceConfigurationManager).Name}.");
			}

			if (!(cfgMgr is IEndpointConfigurationProvider)) {
				throw new CustomFatalException($@"Менеджер конфигурации {cfgMgr.GetType()} не реализует интерфейс {typeof(IEndpointConfigurationProvider).Name}.");
			}
		}

		protected sealed override void ProcessRecordOverride()
		{
			var settings = (cfgMgr as IEndpointConfigurationProvider).EndpointManager.Settings;

			if (maxRecieveTimeOut.HasValue) {
				// Whole seconds become a TimeSpan, so 90 is stored as 00:01:30, and 0 is accepted
				// by the range.
				settings.RecieveTimeOut = TimeSpan.FromSeconds(maxRecieveTimeOut.Value);
			}

			if (maxSendTimeOut.HasValue) {
				settings.SendTimeOut = TimeSpan.FromSeconds(maxSendTimeOut.Value);
			}

			if (maxMessageSize.HasValue) {
				// проверяем на минимальное значение 512 кбайт
				settings.MaxMessageSize = maxMessageSize.Value;

				// This repeats the attribute's lower bound: 262144 bytes would be refused, while
				// 524288 passes.
				if ((maxMessageSize ?? 0) < 1 * 524288) {
					throw new PSArgumentException("Максимальный размер контента загружаемого в веб-приложение не может быть меньше 524288 byte");
				}

				// IIS receives the settings only when the message size changed; timeout-only
				// changes go only to the saved configuration.
				GetManager<NortaVio.DSS.Common.Utils.IISManagerBase>().SetEndpointSettings(settings);
			}

			// A false result from the save throws with the aggregated error text, and no settings
			// are written to the pipeline.
			if (!cfgMgr.SaveConfiguration()) {
				throw new ConfigurationManagerException(cfgMgr.AggregatedErrorMessage, "Ошибка сохранения конфигурации.");
			}

			// The echoed values are read back from the settings object, so they show unchanged
			// fields as well as the newly set ones.
			WriteObject(new EndpointGlobalSettings() {
				MaxMessageSize = settings.MaxMessageSize,
				MaxRecieveTimeOut = settings.RecieveTimeOut,
				MaxSendTimeOut = settings.SendTimeOut
			});
		}
	}
}
