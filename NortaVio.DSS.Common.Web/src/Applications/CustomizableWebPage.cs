#region Using Directives

using System.Web.Mvc;

#endregion

namespace NortaVio.DSS.Common.Web.Applications {
    /// <summary>
    /// Кастомизируемая страница.
    /// </summary>
    public abstract class CustomizableWebPage : WebViewPage {
        /// <summary>
        /// Получает или устанавливает объект настройки внешнего вида <see cref="WebPageCustomization"/>.
        /// </summary>
        public WebPageCustomization Customization { get; set; }
    }
}
