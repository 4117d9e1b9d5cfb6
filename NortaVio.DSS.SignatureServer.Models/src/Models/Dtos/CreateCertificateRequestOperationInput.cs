using System.Collections.Generic;
using NortaVio.DSS.Common.Cryptography;
using NortaVio.DSS.Common.Service;
#if !NET && !NETSTANDARD
using System.Xml.Serialization;
#endif


// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    /// Схема запроса на создание запроса на сертификат
    /// </summary>
    public class CreateCertificateRequestOperationInput : CreateSignServerOperationInput
    {
        /// <summary>
        /// Доверенный центр, которому отправляется запрос на сертификат
        /// </summary>
        public int? AuthorityId
        {
            get;
            set;
        }

        public string PinCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the template.
        /// </summary>
        /// <value>
        /// Шаблон
        /// </value>
        public string Template
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the distinguished name.
        /// </summary>
        /// <value>
        /// Имя субъекта сертификата.
        /// </value>
        public IDictionary<string, string> DistinguishedName
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the raw distinguished name.
        /// </summary>
        /// <value>
        ///     Имя субъекта сертификата в исходном формате.
        /// </value>
        public string RawDistinguishedName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>
        /// Параметры запроса на сертификат
        /// </value>
        public IDictionary<RequestParams, string> Parameters
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the algorithm ID.
        /// </summary>
        /// <value>
        ///     Абстрактный OID, определяющий входные параметры подписи, взятые из реализации IHasherFactory.CreateHasher
        /// </value>
        public uint AlgId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the parameters object identifier.
        /// </summary>
        /// <value>
        ///     Идентификатор объекта параметров подписи.
        /// </value>

        public string ParametersOid
        {
            get;
            set;
        }
    }
}
