namespace NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions
{
    using System;
    using Properties;

    /// <summary>
    /// Ошибка некорректных данных.
    /// </summary>
    public class RegistryManagerInvalidDataException : RegistryManagerException
    {
        /// <summary>
        /// Initializes a new instance of the RegistryManagerInvalidDataException class.
        /// </summary>
        public RegistryManagerInvalidDataException(string message)
            : base(message, Resources.RegMgrInvalidDataExcBaseMsg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryManagerInvalidDataException class.
        /// </summary>
        public RegistryManagerInvalidDataException(string message, Exception inner)
            : base(message, Resources.RegMgrInvalidDataExcBaseMsg, inner)
        {
        }
    }
}
