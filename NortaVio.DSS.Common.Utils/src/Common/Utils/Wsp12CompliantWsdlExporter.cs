namespace NortaVio.DSS.Common.Utils
{
    using System.ServiceModel.Description;
    using System.Web.Services.Description;
    using System.Xml;

    /// <summary>
    /// Генератор WSDL документа, экспортируемый с сервиса.
    /// Исправляет ошибку генерации wsp:Policy для SpnEndPointIdentity при политике https
    /// Не выполняется экспорт вложенного элемента http:HttpsToken/wsp:Policy, но дополнительно этот вложенный элемент генерируется ОС сервера с помощью ws-mex, но без обязательных вложенных элементов.
    /// Обработка встроенных WCF endpoints выполняется реализацией интерфейса <see cref="IPolicyExportExtension">WCF WS-Policy generator</see>
    /// Данная же реализация обрабатывает исключительно случаи, в которых соответсвующие endpoints не относятся к типу <see cref="System.ServiceModel.Description.IPolicyExportExtension"/>, которые функционируют вне WCF ASMX клиентов.
    /// Поведение относится к обработке политик headers и default.
    /// </summary>
    public class Wsp12CompliantWsdlExporter : WsdlExporter
    {
        protected const string WspNs = "http://www.w3.org/ns/ws-policy";
        protected const string WspPrefix = "wsp";
        protected const string WspPolicyElementName = "Policy";
        protected const string HttpsTokenElementName = "HttpsToken";

        private static readonly string HttpsTokenXpath = "//*[local-name()='HttpsToken']";

        // Mono's MetadataExporter has no PolicyVersion (it exports no policies): the value reaches the
        // base property only where the runtime has one.
        private static readonly System.Reflection.PropertyInfo BasePolicyVersion = typeof(MetadataExporter).GetProperty("PolicyVersion");
        private PolicyVersion policyVersion;

        /// <summary>
        /// Версия WS-Policy экспортируемых политик.
        /// </summary>
        public new PolicyVersion PolicyVersion
        {
            get { return policyVersion; }
            set { policyVersion = value; BasePolicyVersion?.SetValue(this, value); }
        }

        /// <summary>
        /// Экспортирует сгенерированные WSDL документы в форме MetadataSet.
        /// </summary>
        /// <returns>MetadataSet преобразованный из генерированного WSDL документа.</returns>
        public override MetadataSet GetGeneratedMetadata()
        {
            // GetGeneratedMetadata выполняет биндинг (исключает), любые создаваемые данные заносим в него.
            // В свою очередь биндинг может быть считан системой через обертку над вызовом и к этому моменту полтики уже будут утеряны.
            foreach (System.Web.Services.Description.ServiceDescription wsdl in this.GeneratedWsdlDocuments)
            {
                AddHttpsTokenInnerPolicyElement(wsdl);
            }

            return base.GetGeneratedMetadata();
        }

        protected void AddHttpsTokenInnerPolicyElement(System.Web.Services.Description.ServiceDescription wsdl)
        {
            if (wsdl.Extensions.Count == 0)
            {
                // Нет экстеншнов, и нет необходимости в дальнейшей обработке.
                return;
            }

            foreach (object xmlExtention in wsdl.Extensions)
            {
                var node = xmlExtention as XmlElement;
                if (node != null)
                {
                    // The XPath starts with //, so it searches the whole owner document and not
                    // just this extension. HttpsToken elements in any namespace match.
                    XmlNodeList httpsTokenList = node.SelectNodes(HttpsTokenXpath);
                    if (httpsTokenList == null || httpsTokenList.Count == 0)
                    {
                        continue;
                    }

                    foreach (XmlElement httpsToken in httpsTokenList)
                    {
                        // Only empty HttpsToken elements get an empty wsp:Policy child. Existing
                        // children are left alone, so running it again does not add duplicates.
                        if (httpsToken.HasChildNodes == false)
                        {
                            XmlElement policy = httpsToken.OwnerDocument?.CreateElement(WspPrefix, WspPolicyElementName, WspNs);
                            if (policy != null)
                            {
                                httpsToken.AppendChild(policy);
                            }
                        }
                    }
                }
            }
        }
    }
}
