#region Using Directives

using System.Web.Mvc;

#endregion

namespace NortaVio.DSS.Common.Web.Attributes {
    /// <summary>
    /// Атрибут управления кэшированием выходных данных
    /// метода действия. Отключает кэширование.
    /// </summary>
    /// <seealso cref="OutputCacheAttribute" />
    public class NoCacheAttribute : OutputCacheAttribute {

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NoCacheAttribute"/>.
        /// </summary>
        public NoCacheAttribute() {
            // NoStore together with a zero duration keeps browsers and proxies from storing the
            // response at all.
            NoStore = true;
            Duration = 0;
        }
    }
}
