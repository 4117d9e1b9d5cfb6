using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NortaVio.DSS.SignatureServer.Managers.DSSEnroll;

namespace NortaVio.DSS.Common.Service
{
    /// <summary>
    /// Политики центра сертификации
    /// </summary>
    [DataContract]
    public class DSSCAPolicy
    {
        #region Constructor

        /// <summary>
        /// Defaults keep NamePolicy and EKUTemplates non-null for locally created instances.
        /// DataContractSerializer does not run constructors, so deserialized instances can still
        /// carry nulls and inactive defaults are not guaranteed there.
        /// </summary>
        public DSSCAPolicy()
        {
            // A new policy starts inactive, so no requests can be created until it is enabled
            // explicitly.
            Active = false;
            NamePolicy = new List<SubjectNameComponent>();
            EKUTemplates = new Dictionary<string, List<string>>();
        }

        #endregion
        #region DataMembers

        /// <summary>
        /// Идентификатор политики
        /// </summary>
        [DataMember]
        public Int32 ID { get; set; }

        /// <summary>
        /// Имя политики.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// флаг того, что политика активна: запросы на сертификаты могут создаваться
        /// </summary>
        [DataMember]
        public bool Active { get; set; }

        /// <summary>
        /// флаг того, что пользователь может выпускать запросы на сертификаты согласно политике
        /// </summary>
        [DataMember]
        public bool AllowUserMode { get; set; }

        /// <summary>
        /// Информация о возможности создания и редактирования составного имени.
        /// </summary>
        [DataMember]
        public bool SNChangesEnable { get; set; }

        /// <summary>
        /// Политика составления имен.
        /// </summary>
        [DataMember]
        public List<SubjectNameComponent> NamePolicy { get; set; }

        /// <summary>
        /// Шаблоны расширений ExtendedKeyUsage для ЭП и шифрования.
        /// </summary>
        [DataMember]
        public Dictionary<string, List<string>> EKUTemplates { get; set; }

        /// <summary>
        /// Kind of certification authority this policy applies to.
        /// </summary>
        [DataMember]
        public DSSCAType CAType { get; set; }

        /// <summary>
        /// How certificates issued under this policy are validated.
        /// </summary>
        [DataMember]
        public CertificateValidationMode ValidationMode { get; set; }

        #endregion

        /// <summary>
        /// Always throws, so string interpolation, logging or debugger display of this object will
        /// raise an exception.
        /// </summary>
        public override string ToString()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
