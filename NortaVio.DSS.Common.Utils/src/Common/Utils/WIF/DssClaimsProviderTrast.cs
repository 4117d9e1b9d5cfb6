/*
 * Describes trusted token issuers by certificate thumbprint and name, and keeps them in a
 * collection that refuses duplicates. Enabled marks whether an issuer is to be set up in
 * configuration.
 */
using NortaVio.DSS.Common.Utils.Properties;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.WIF
{
    /// <summary>
    /// Serialized as TrustedIssuer, with Thumbprint, IssuerName and Enabled written in that order.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/", Name = "TrustedIssuer")]
    public class DssClaimsProviderTrust
    {
        protected Hashtable properties;
        /// <summary>
        /// Отпечаток сертификата
        /// </summary>
        [DataMember(Order = 0)]
        public string Thumbprint { get; set; }
        /// <summary>
        /// Имя перечисляемого профиля
        /// </summary>
        [DataMember(Order = 1)]
        public string IssuerName { get; set; }
        /// <summary>
        /// Профиль включен.
        /// true - профиль будет проинициализирован в конфигурации
        /// false - профиль не будет инициализирован
        /// </summary>
        [DataMember(Order = 2)]
        public bool Enabled { get; set; }
        /// <summary>
        /// Доп.настойки
        /// </summary>
        public virtual Hashtable Properties { get { return null; } }
    }

    /// <summary>
    /// Wraps a private list and keeps insertion order. Two entries may share a thumbprint under
    /// different names, and lookups that take the first match by thumbprint then see the earlier
    /// one.
    /// </summary>
    public class DssClaimsProviderTrustCollection : ICollection<DssClaimsProviderTrust>
    {
        private List<DssClaimsProviderTrust> innerList = new List<DssClaimsProviderTrust>();

        public void Add(DssClaimsProviderTrust item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // An item counts as a duplicate only when both issuer name and thumbprint match,
            // ignoring case. For example, adding ("Idp", "AB12") after ("IDP", "ab12") throws,
            // while ("Idp2", "AB12") is accepted.
            if (innerList.Exists(x => x.IssuerName.Equals(item.IssuerName, StringComparison.InvariantCultureIgnoreCase) &&
                x.Thumbprint.Equals(item.Thumbprint, StringComparison.InvariantCultureIgnoreCase)))
            {
               throw new ArgumentException(string.Format(Resources.ErrMsgTrustedIssuerAlreadyExists, item.IssuerName));
            }
            innerList.Add(item);
        }

        public void Clear()
        {
            innerList.Clear();
        }

        /// <summary>
        /// Contains and Remove compare by reference, because the issuer class does not override
        /// Equals, so a new instance with equal values is not found.
        /// </summary>
        public bool Contains(DssClaimsProviderTrust item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(DssClaimsProviderTrust[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(DssClaimsProviderTrust item)
        {
            return innerList.Remove(item);
        }

        public IEnumerator<DssClaimsProviderTrust> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }
    }
}
