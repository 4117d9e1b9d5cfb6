namespace NortaVio.DSS.MonitoringTool.Migrator.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NortaVio.DSS.MonitoringTool.Migrator.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot;?&gt;
        ///&lt;MonitoringToolConfig xsi:schemaLocation=&quot;http://dss.nortavio.ru/services/Monitoring/2015/02/ &quot;
        ///  xmlns=&quot;http://dss.nortavio.ru/services/Monitoring/2015/02/&quot;
        ///  xmlns:xsi=&quot;http://www.w3.org/2001/XMLSchema-instance&quot;&gt;
        ///  &lt;TestingDeltaMinutes&gt;5&lt;/TestingDeltaMinutes&gt;
        ///  &lt;EnableMail&gt;false&lt;/EnableMail&gt;
        ///  &lt;MailConfiguration&gt;
        ///    &lt;SmtpHost&gt;your_smtp_host&lt;/SmtpHost&gt;
        ///    &lt;SmtpPort&gt;your_smtp_port&lt;/SmtpPort&gt;
        ///    &lt;SmtpEnableSsl&gt;your_smtp_enablessl&lt;/SmtpEnableSsl&gt;
        ///    &lt;SmtpDefaultCredentials&gt;your_smtp_defaultcredentials&lt;/SmtpDefaultCredentials&gt;
        ///    &lt;SmtpSubjectHeader&gt;your_subject_header&lt;/SmtpSubjectHeader&gt;
        ///    &lt;SmtpUsername&gt;your [остальное содержимое усечено]&quot;;.
        /// </summary>
        internal static string NewDefaultConfig {
            get {
                return ResourceManager.GetString("NewDefaultConfig", resourceCulture);
            }
        }
    }
}
