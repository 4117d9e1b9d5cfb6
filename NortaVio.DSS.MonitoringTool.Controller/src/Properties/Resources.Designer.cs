namespace NortaVio.DSS.MonitoringTool.Controller.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т. д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NortaVio.DSS.MonitoringTool.Controller.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap arrow2_left_red {
            get {
                object obj = ResourceManager.GetObject("arrow2_left_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap arrow2_right_green {
            get {
                object obj = ResourceManager.GetObject("arrow2_right_green", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку шаблона сертификата CaTemplate.
        /// </summary>
        internal static string CaTemplate {
            get {
                return ResourceManager.GetString("CaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, similar to Не удается определить путь к установке DSS..
        /// </summary>
        internal static string DssInstallPathNotResolved {
            get {
                return ResourceManager.GetString("DssInstallPathNotResolved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку шаблона сертификата DssTemplate.
        /// </summary>
        internal static string DssTemplate {
            get {
                return ResourceManager.GetString("DssTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, similar to Невозможно разобрать параметр конфигурации.
        /// </summary>
        internal static string ErrMsgCfgParamParseFailed {
            get {
                return ResourceManager.GetString("ErrMsgCfgParamParseFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, similar to Не найдена секция конфигурации..
        /// </summary>
        internal static string ErrMsgConfigSectionNotFound {
            get {
                return ResourceManager.GetString("ErrMsgConfigSectionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon gear_error {
            get {
                object obj = ResourceManager.GetObject("gear_error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon gear_ok {
            get {
                object obj = ResourceManager.GetObject("gear_ok", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon hourglass {
            get {
                object obj = ResourceManager.GetObject("hourglass", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку XML-шаблона сертификата MinDssTemplate.
        /// </summary>
        internal static string MinDssTemplate {
            get {
                return ResourceManager.GetString("MinDssTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, similar to Отсутствует атрибут &apos;Certificate&apos; в параметре &apos;{0}&apos;.
        /// </summary>
        internal static string MissingCertificateError {
            get {
                return ResourceManager.GetString("MissingCertificateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon multimeter {
            get {
                object obj = ResourceManager.GetObject("multimeter", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon note {
            get {
                object obj = ResourceManager.GetObject("note", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon note_error {
            get {
                object obj = ResourceManager.GetObject("note_error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon note_ok {
            get {
                object obj = ResourceManager.GetObject("note_ok", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку шаблона сертификата RaTemplate.
        /// </summary>
        internal static string RaTemplate {
            get {
                return ResourceManager.GetString("RaTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap refresh {
            get {
                object obj = ResourceManager.GetObject("refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon server {
            get {
                object obj = ResourceManager.GetObject("server", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon server_error {
            get {
                object obj = ResourceManager.GetObject("server_error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon server_ok {
            get {
                object obj = ResourceManager.GetObject("server_ok", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
