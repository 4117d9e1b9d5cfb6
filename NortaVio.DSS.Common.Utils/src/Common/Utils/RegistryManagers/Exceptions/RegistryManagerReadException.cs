namespace NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions
{
    using System;

    using Properties;

    /// <summary>
    /// Ошибка чтения из реестра.
    /// </summary>
    public class RegistryManagerReadException : RegistryManagerException
    {
        /// <summary>
        /// Initializes a new instance of the RegistryManagerReadException class.
        /// </summary>
        public RegistryManagerReadException(string message)
            : base(message, Resources.RegMgrReadExcBaseMsg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the RegistryManagerReadException class.
        /// </summary>
        public RegistryManagerReadException(string message, Exception inner)
            : base(message, Resources.RegMgrReadExcBaseMsg, inner)
        {
        }
    }
}
