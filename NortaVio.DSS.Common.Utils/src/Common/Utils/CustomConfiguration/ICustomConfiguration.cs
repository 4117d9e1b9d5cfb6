using System.Xml.Serialization;

namespace NortaVio.DSS.Common.Utils.CustomConfiguration
{
    /// <summary>
    /// Интерфейс настроек отображения.
    /// </summary>
    public class ICustomConfiguration
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ICustomConfiguration"/>.
        /// </summary>
        public ICustomConfiguration()
        {
            // Every new instance points to the same shared DefaultSettings object, so changing its
            // properties rather than replacing it affects all instances that still hold the
            // default.
            this.SurfPatrolSettings = SurfPatrolSettings.DefaultSettings;
        }

        /// <summary>
        /// Заголовок страницы
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Подпись в подвале страницы
        /// </summary>
        public string Copyright { get; set; }

        /// <summary>
        /// Логотип - файл (*.jpg, *.png)
        /// </summary>
        public string LogotypeFile { get; set; }

        /// <summary>
        /// Cсылка на файл помощи (*.pdf)
        /// </summary>
        public string HelpFile { get; set; }

        /// <summary>
        /// Иконка на вкладке браузера - файл (*.ico)
        /// </summary>
        public string FavIconFile { get; set; }

        /// <summary>
        /// Цвет текста
        /// </summary>
        public string FontColor { get; set; }

        /// <summary>
        /// Основной цвет: верхняя шапка, фон по кнопкам
        /// </summary>
        public string MainColor { get; set; }

        /// <summary>
        /// Дополнительный цвет
        /// </summary>
        public string AdditionalColor { get; set; }

        /// <summary>
        /// Шрифт
        /// </summary>
        public string Font { get; set; }

        /// <summary>
        /// Параметры баннера SurfPatrol.
        /// </summary>
        public SurfPatrolSettings SurfPatrolSettings { get; set; }
    }

    /// <summary>
    /// Параметры баннера SurfPatrol.
    /// </summary>
    public class SurfPatrolSettings
    {
        /// <summary>
        /// Включить баннер SurfPatrol.
        /// </summary>
        public bool? EnableSurfPatrolBanner { get; set; }

        /// <summary>
        /// Идентификатор клиента SurfPatrol
        /// </summary>
        public string SurfPatrolClientId { get; set; }

        /// <summary>
        /// Параметры SurfPatrol по-умолчанию (не активны).
        /// </summary>
        public static readonly SurfPatrolSettings DefaultSettings = new SurfPatrolSettings()
        {
            EnableSurfPatrolBanner = false,
            SurfPatrolClientId = null,
        };
    }

    /// <summary>
    /// Настройки отображения веб-интерфейса
    /// </summary>
    [XmlRoot(ElementName = "CustomConfiguration")]
    public class StsCustomConfiguration : ICustomConfiguration
    {
        /// <summary>
        /// Цвет ссылок
        /// </summary>
        public string StsLinksColor { get; set; }

        /// <summary>
        /// Ссылка для загрузки плагина в браузер
        /// </summary>
        public string BrowserPluginDownloadUri { get; set; }
    }

    /// <summary>
    /// Настройки отображения веб-интерфейса
    /// </summary>
    [XmlRoot(ElementName = "CustomConfiguration")]
    public class FrontendCustomConfiguration : ICustomConfiguration
    {
        /// <summary>
        /// Ссылка для загрузки плагина в браузер
        /// </summary>
        public string BrowserPluginDownloadUri { get; set; }
    }

    /// <summary>
    /// Настройки отображения веб-интерфейса
    /// </summary>
    [XmlRoot(ElementName = "CustomConfiguration")]
    public class VsCustomConfiguration : ICustomConfiguration
    {

    }

    /// <summary>
    /// Настройки отображения веб-интерфейса
    /// </summary>
    [XmlRoot(ElementName = "CustomConfiguration")]
    public class AnalyticsCustomConfiguration : ICustomConfiguration
    {
        /// <summary>
        /// Ссылка для загрузки плагина в браузер
        /// </summary>
        public string BrowserPluginDownloadUri { get; set; }
    }
}
