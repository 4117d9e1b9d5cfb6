using NortaVio.DSS.Common.Service;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    /// <summary>
    /// Параметры запроса создания сертификата/ключа
    /// </summary>
    public class CertificateRequest
    {
        /// <summary>
        /// Идентификатор подразделения
        /// </summary>
        public int AuthorityId { get; set; }

        /// <summary>
        /// ПИН-код (произвольный набор символов)
        /// </summary>
        public string PinCode { get; set; }

        /// <summary>
        /// Имя класса создаваемого сертификата (например, без rfc822Name)
        /// </summary>
        public string Template { get; set; }
               
        /// <summary>
        /// Тема запрашиваемого сертификата. Для организаций максимальное число – 12, для физ.лиц – 7. 
        /// Каждый OID и его значение указываются по одному разу; экземпляры субъекта и экземпляры AttributeTypeAndValue могут 
        /// повторяться. 
        /// Атрибуты, не входящие в список, запрещены. Имя атрибута трактуется как «короткий» OID. Если требуемого атрибута нет в DSSConsts->Oids->AttributeTypeShortOids, для него необходимо использовать «полный» OID.
        /// </summary>
        public IDictionary<string, string> DistinguishedName { get; set; }

        /// <summary>
        /// Тема запрашиваемого сертификата. Формат соответствует порядку полей в запросе на Web-сервере (аналогичен файлу ini). 
        /// Например: O=<Название компании>
        ///           L=<Город>
        ///           C=<Код страны>
        ///           E=<Адрес электронной почты>
        ///           CN=<Имя>
        ///           SN=<Фамилия>
        ///           SNILS=<СНИЛС>
        ///           INN=<ИНН>
        ///           OGRN=<ОГРН> 
        /// </summary>
        public string RawDistinguishedName { get; set; }

        /// <summary>
        /// Словарь параметров запроса. См. [2.5.5 [Таблица] Параметры запроса (RequestParams)] 
        /// </summary>
        public IDictionary<RequestParams, string> Parameters { get; set; }
    }
}
