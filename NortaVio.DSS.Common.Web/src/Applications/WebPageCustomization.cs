#region Using Directives

using NortaVio.DSS.Common.Utils.CustomConfiguration;

#endregion

namespace NortaVio.DSS.Common.Web.Applications {
    /// <summary>
    /// Параметры влияющие на отображение страниц.
    /// </summary>
    public class WebPageCustomization {
        /// <summary>
        /// Получает или устанавливает заголовок страницы.
        /// </summary>
        public string CustomTitle { get; set; }

        /// <summary>
        /// Получает или устанавливает строку авторских прав для футера страницы.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        // ReSharper disable MemberCanBePrivate.Global
        public string CustomCopyright { get; set; }

        /// <summary>
        /// Получает или устанавливает URI изображения 
        /// логотипа приложения в левом верхнем углу страницы на всю ширину.
        /// </summary>
        public string CustomLogoUri { get; set; }

        /// <summary>
        /// Получает или устанавливает URI ссылки на страницу технической поддержки веб-приложения.
        /// </summary>
        public string CustomHelpUri { get; set; }

        /// <summary>
        /// Получает или устанавливает URI иконки сайта веб-приложения (favicon.ico).
        /// </summary>
        public string CustomFaviconUri { get; set; }

        /// <summary>
        /// Получает или устанавливает URI ссылки на страницу скачивания плагина браузера.
        /// </summary>
        public string CustomBrowserPluginDownloadUri { get; set; }

        /// <summary>
        /// Получает или устанавливает настройки SurfPatrol.
        /// </summary>
        public SurfPatrolSettings SurfPatrolSettings { get; set; }
    }
}
