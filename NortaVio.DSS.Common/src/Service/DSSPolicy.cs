using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
	/// <summary>
	/// Политика пользователя DSS
	/// </summary>
	[DataContract]
	public class DSSPolicy
	{
		/// <summary>
		/// Политики центров сертификации
		/// </summary>
		[DataMember]
		public List<DSSCAPolicy> CAPolicy { get; set; }

		/// <summary>
		/// Политики криптопровайдеров
		/// </summary>
		[DataMember]
		public List<DSSCSPPolicy> CSPsPolicy { get; set; }

        /// <summary>
        /// Набор разрешённых действий
        /// </summary>
        [DataMember]
        public IList<DSSAction> ActionPolicy { get; set; }

        /// <summary>
		/// Настройка запроса PIN-кода на ключ при подписании
		/// </summary>
		[DataMember]
        public PinCodeMode PinCodeMode { get; set; }

        /// <summary>
        /// Разрешенные сервисы ЭП
        /// </summary>       
        [DataMember]
        public IList<TspService> TspServices { get; set; }

        /// <summary>
        /// Не используется.
        /// </summary>
        [Obsolete]
        [DataMember]
        public MfaPolicy TransactionConfirmation
        {
            // Always reports NotSet and discards assigned values. The member stays on the contract
            // so older clients still deserialize.
            get { return MfaPolicy.NotSet; }
            set { }
        }

        /// <summary>
        /// Типы подписи, допустимые политикой.
        /// При отсутствии элемента тип подписи не контролируется.
        /// </summary>
        [DataMember]
        public IList<SignatureType> AllowedSignatureTypes { get; set; }
    }
}
