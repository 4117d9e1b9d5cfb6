using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.CustomConfiguration;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Customization
{
	/// <summary>
	/// Базовый класс для командлетов установки параметров кастомизации.
	/// </summary>
	/// <typeparam name="TCustomConfiguration">Тип конфигурации кастомизации.</typeparam>
	public abstract class SetCustomizationBaseCmd<TCustomConfiguration> : PSCmdletBase
		where TCustomConfiguration : ICustomConfiguration
	{
		/// <summary>
		/// Заголовок
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Заголовок")]
		[ValidateNotNullOrEmpty]
		[Alias("t")]
		public string Title { get; set; }

		/// <summary>
		/// Копирайт.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Копирайт")]
		[ValidateNotNullOrEmpty]
		[Alias("c")]
		public string Copyright { get; set; }
		
		/// <summary>
		/// Имя файла с логотипом.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Путь к файлу с логотипом")]
		[ValidateNotNullOrEmpty]
		[Alias("l")]
		public string LogotypeFile { get; set; } // файл лого
		
		/// <summary>
		/// Имя файла справки.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Путь к файлу со справкой")]
		[ValidateNotNullOrEmpty]
		[Alias("h")]
		public string HelpFile { get; set; } //	файл справка
		
		/// <summary>
		/// Имя файла favicon.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Путь к файлу favicon")]
		[ValidateNotNullOrEmpty]
		[Alias("i")]
		public string FavIconFile { get; set; }

		/// <summary>
		/// Основной цвет.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Основной цвет")]
		[ValidateNotNullOrEmpty]
		[Alias("m")]
		public string MainColor { get; set; } //	основной цвет

		/// <summary>
		/// Дополнительный цвет.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Дополнительный цвет")]
		[ValidateNotNullOrEmpty]
		[Alias("a")]
		public string AdditionalColor { get; set; }

		/// <summary>
		/// Цвет шрифта.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Цвет шрифта")]
		[ValidateNotNullOrEmpty]
		[Alias("o")]
		public string FontColor { get; set; }

		/// <summary>
		/// Шрифт.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Тип шрифта")]
		[ValidateNotNullOrEmpty]
		[Alias("f")]
		public string Font { get; set; }

		/// <summary>
		/// Включить баннер SurfPatrol.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Включить баннер SurfPatrol.")]
		[ValidateNotNullOrEmpty]
		[Alias("spb")]
		public bool? EnableSurfPatrolBanner { get; set; }

		/// <summary>
		/// Идентификатор клиента сервиса аналитики SurfPatrol.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Идентификатор клиента сервиса аналитики SurfPatrol.")]
		[ValidateNotNull]
		[Alias("spid")]
		public string SurfPatrolClientId { get; set; }

		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Customization;

		/// <summary>
		/// Задаёт параметры кастомизации, специфичные для конкретной конфигурации.
		/// </summary>
		protected abstract void SetExtendedCustomizationParameters(CustomConfigurationManager customCfgMgr, TCustomConfiguration customSettings);

		private void SetBaseCustomizationParameters(CustomConfigurationManager customCfgMgr, ICustomConfiguration customSettings)
		{
			if (!string.IsNullOrEmpty(this.Title)) {
				customSettings.Title = this.Title;
			}

			if (!string.IsNullOrEmpty(this.Copyright)) {
				customSettings.Copyright = this.Copyright;
			}

			if (!string.IsNullOrEmpty(this.LogotypeFile)) {
				// The stored value is whatever ProcessFile returns for the given path, not the raw
				// path typed by the user.
				customSettings.LogotypeFile = customCfgMgr.ProcessFile(this.LogotypeFile);
			}

			if (!string.IsNullOrEmpty(this.HelpFile)) {
				// The extension is lower-cased before the comparison, so "Help.HTML" passes while
				// "help.htm" or a file with no extension throws.
				if (System.IO.Path.GetExtension(this.HelpFile).ToLower() != ".html") {
					throw new Exception("Файл со страницей справки должен иметь формат .html");
				}

				customSettings.HelpFile = customCfgMgr.ProcessFile(this.HelpFile);
			}

			if (!string.IsNullOrEmpty(this.FavIconFile)) {
				// This is the same case-insensitive rule as for the help file: "Site.ICO" is
				// accepted, while "site.png" throws before ProcessFile is reached.
				if (System.IO.Path.GetExtension(this.FavIconFile).ToLower() != ".ico") {
					throw new Exception("Файл favicon должен иметь формат .ico");
				}

				customSettings.FavIconFile = customCfgMgr.ProcessFile(this.FavIconFile);
			}

			if (!string.IsNullOrEmpty(this.MainColor)) {
				// Colours are normalised by the static ProcessColorValue, so no manager instance
				// is needed for them; the same applies to the two colours below.
				customSettings.MainColor = CustomConfigurationManager.ProcessColorValue(this.MainColor);
			}

			if (!string.IsNullOrEmpty(this.AdditionalColor)) {
				customSettings.AdditionalColor = CustomConfigurationManager.ProcessColorValue(this.AdditionalColor);
			}

			if (!string.IsNullOrEmpty(this.FontColor)) {
				customSettings.FontColor = CustomConfigurationManager.ProcessColorValue(this.FontColor);
			}

			if (!string.IsNullOrEmpty(this.Font)) {
				customSettings.Font = this.Font;
			}

			// The flag is nullable, so an explicit false is applied as well as true; only an
			// omitted parameter leaves the stored flag alone.
			if (this.EnableSurfPatrolBanner != null) {
				customSettings.SurfPatrolSettings.EnableSurfPatrolBanner = this.EnableSurfPatrolBanner;
			}

			// The null test lets an empty string through, because the parameter uses
			// ValidateNotNull, not ValidateNotNullOrEmpty. An empty value therefore clears the id,
			// and this is allowed even when the banner is off.
			if (this.SurfPatrolClientId != null) {
				if (customSettings.SurfPatrolSettings.EnableSurfPatrolBanner == false && !String.IsNullOrEmpty(this.SurfPatrolClientId)) {
					throw new InvalidOperationException(
						"Идентификатор клиента сервиса аналитики SurfPatrol нельзя задать, если выключено отображение баннера SurfPatrol.");
				}

				customSettings.SurfPatrolSettings.SurfPatrolClientId = this.SurfPatrolClientId;
			}
		}
	}
}
