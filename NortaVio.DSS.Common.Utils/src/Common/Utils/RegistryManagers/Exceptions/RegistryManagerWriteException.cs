namespace NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions
{
    using System;

    using Properties;

    /// <summary>
    /// Ошибка записи в реестр.
    /// </summary>
    public class RegistryManagerWriteException : RegistryManagerException
    {
        /// <summary>
        /// Initializes a new instance of the RegistryManagerWriteException class.
        /// </summary>
        public RegistryManagerWriteException(string message)
            : base(message, Resources.RegMgrWriteExcBaseMsg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryManagerWriteException class.
        /// </summary>
        public RegistryManagerWriteException(string message, Exception inner)
            : base(message, Resources.RegMgrWriteExcBaseMsg, inner)
        {
        }
    }
}
