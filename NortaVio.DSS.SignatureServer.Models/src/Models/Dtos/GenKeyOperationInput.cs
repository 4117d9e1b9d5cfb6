#if NETCOREAPP
using System.Text.Json.Serialization;
using System.Text.Json;
#else
using Newtonsoft.Json;
using JsonElementAttribute = Newtonsoft.Json.JsonPropertyAttribute;
#endif
// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
	/// <summary>
	/// Cхема запроса на создание ключа ЭП
	/// </summary>
	public class GenKeyOperationInput : CreateSignServerOperationInput
	{
        /// <summary>
        ///     Gets or sets the algorithm ID.
        /// </summary>
        /// <value>
        ///     Абстрактный OID, определяющий входные параметры подписи, взятые из реализации IHasherFactory.CreateHasher
        /// </value>
        public uint AlgId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the parameters object identifier.
        /// </summary>
        /// <value>
        ///     Идентификатор объекта параметров подписи.
        /// </value>

        public string ParametersOid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the pin code.
        /// </summary>
        /// <value>
        /// Пароль доступа к ключевому контейнеру.
        /// </value>
        public string PinCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the length of the key.
        /// </summary>
        /// <value>
        /// Длина запрашиваемого ключа. Опционально. Если не будет указано, будет использована длина ключа согласно параметрам подписи.
        /// </value>
        public int KeyLength
        {
            get;
            set;
        }
    }
}
