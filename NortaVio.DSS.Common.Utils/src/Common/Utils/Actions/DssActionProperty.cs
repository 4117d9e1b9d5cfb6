namespace NortaVio.DSS.Common.Utils.Actions
{
    /// <summary>
    /// Тип свойства доступа к операции; значение claim свойства начинается с имени типа.
    /// </summary>
    public enum DssActionPropertyType
    {
        Identity
    }

    /// <summary>
    /// Свойство доступа к операции, переданное значением claim "http://dss.nortavio.ru/identity/claims/action/&lt;операция&gt;".
    /// </summary>
    public class DssActionProperty
    {
        public DssActionProperty(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Значение claim.
        /// </summary>
        public string Value { get; private set; }
    }

    /// <summary>
    /// Свойство подтверждения операции (claim, значение которого начинается с <see cref="DssActionPropertyType.Identity"/>).
    /// </summary>
    public class DssTransactionActionProperty : DssActionProperty
    {
        public DssTransactionActionProperty(string value) : base(value)
        {
        }
    }
}
