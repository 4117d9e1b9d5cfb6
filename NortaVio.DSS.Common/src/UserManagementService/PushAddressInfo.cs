using System;

namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Информация об адресе для push-нотификации с идентификатором системы в которой он был зарегестрирован.
    /// </summary>
    public class PushAddressInfo
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public PushAddressInfo(string address, int osType, string systemId)
        {
            // An empty string is rejected as well as null, though both raise
            // ArgumentNullException. OsType and systemId are not checked, and a null systemId is
            // accepted.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException(nameof(address));
            }

            this.Address = address;
            this.OsType = osType;
            SystemId = systemId;
        }

        /// <summary>
        /// Push адрес.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Тип OC устройства.
        /// </summary>
        /// <remarks>0 — Android, 1 — IOS.</remarks>
        public int OsType { get; set; }

        /// <summary>
        /// Идентификатор системы в которой зарегестрирован push адрес.
        /// </summary>
        public string SystemId { get; set; }

        /// <summary>
        /// Оператор проверки эквивалентности объектов.
        /// </summary>
        /// <param name="left">Первый объект.</param>
        /// <param name="right">Второй объект.</param>
        /// <returns>Возвращает true, если объекты эквивалентны и иначе false.</returns>
        public static bool operator ==(PushAddressInfo left, PushAddressInfo right)
        {
            // The cast to object forces a reference check. Comparing left == null directly would
            // call this operator again and recurse without end.
            if (left == (object)null)
            {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Оператор проверки неэквивалентности объектов.
        /// </summary>
        /// <param name="left">Первый объект.</param>
        /// <param name="right">Второй объект.</param>
        /// <returns>Возвращает true, если объекты неэквивалентны и иначе false.</returns>
        public static bool operator !=(PushAddressInfo left, PushAddressInfo right)
        {
            // Casts to object here also avoid recursing into the overloaded operator.
            if (left == (object)null)
            {
                return (object)right != null;
            }
            return !left.Equals(right);
        }

        /// <summary>
        /// Метод проверки эквивалентности объектов.
        /// </summary>
        /// <param name="value">Проверяемый объект.</param>
        /// <returns>Возвращает true, если текущий объект эквивалентен object (объект текущего экземпляра) и в противном случае — false.</returns>
        public override bool Equals(object value)
        {
            // Any non-PushAddressInfo value, including null, is unequal.
            if ((value is PushAddressInfo) == false)
            {
                return false;
            }

            return this.Equals((PushAddressInfo)value);
        }

        /// <summary>
        /// Метод проверки эквивалентности объектов.
        /// </summary>
        /// <param name="other">Проверяемый объект.</param>
        /// <returns>Возвращает true, если текущий объект эквивалентен object (объект текущего экземпляра) и в противном случае — false.</returns>
        public bool Equals(PushAddressInfo other)
        {
            // Again a reference null check, so this operator is not re-entered.
            if (other == (object)null)
            {
                return false;
            }

            // OsType and Address are compared exactly, with case-sensitive ordinal string
            // comparison.
            if (this.OsType != other.OsType || !string.Equals(this.Address, other.Address))
            {
                return false;
            }

            // A null SystemId and the literal string "null" count as the same, in any pairing. For
            // example, (null, "null") is equal.
            if (this.SystemId == null && other.SystemId == null ||
                string.Equals(this.SystemId, "null") && string.Equals(other.SystemId, "null") ||
                string.Equals(this.SystemId, "null") && other.SystemId == null ||
                this.SystemId == null && string.Equals(other.SystemId, "null"))
            {
                return true;
            }

            // Otherwise SystemIds compare with ordinal equality. Two non-null, non-"null" values
            // must match exactly.
            return string.Equals(this.SystemId, other.SystemId);
        }
    }
}
