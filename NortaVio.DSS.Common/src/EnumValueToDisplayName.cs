/*
 * Maps each listed DSSActions value to a fixed Russian display string, held in one static
 * read-only dictionary that all callers share.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.Common
{
    public static class EnumValueToDisplayName
    {
        /// <summary>
        /// Twelve actions have entries. Indexing with any other DSSActions value throws
        /// KeyNotFoundException, so use TryGetValue wherever unlisted actions can appear.
        /// </summary>
        public static readonly IDictionary<DSSActions, string> ActionDescription = new Dictionary<DSSActions, string>
        {
            {DSSActions.Issue, "Выпуск маркера (вход в ЦИ)"},
            {DSSActions.SignDocument, "Подпись документа"},
            {DSSActions.SignDocuments, "Подпись пакета документов"},
            {DSSActions.DecryptDocument, "Шифрование/расшифрование документа"},
            {DSSActions.CreateRequest, "Создание запроса на сертификат"},
            {DSSActions.DeleteCertificate, "Удаление сертификата"},
            {DSSActions.RenewCertificate, "Обновление сертификата"},
            {DSSActions.RevokeCertificate, "Отзыв сертификата"},
            {DSSActions.HoldCertificate, "Приостановление действия сертификата"},
            {DSSActions.UnholdCertificate, "Возобновление действия сертификата"},
            {DSSActions.ChangePin, "Смена пин-кода закрытого ключа"},
            {DSSActions.PrivateKeyAccess, "Доступ к закрытому ключу"}
        };
    }
}
