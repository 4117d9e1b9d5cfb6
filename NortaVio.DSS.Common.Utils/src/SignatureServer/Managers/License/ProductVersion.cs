/*
 * Declares a one-member enumeration of product kinds under the licensing namespace.
 */
using NortaVio.DSS.SignatureServer.Managers;
using System.Runtime.Remoting.Messaging;

namespace NortaVio.DSS.SignatureServer.Managers.License
{
    /// <summary>
    /// Тип продукта
    /// </summary>
    public enum ProductVersion
    {
        /// <summary>
        /// As the sole member, its underlying value is 0, which is also the enum's default.
        /// </summary>
        DSS10,
    }
}
