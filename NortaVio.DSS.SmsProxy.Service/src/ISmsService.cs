using System.Collections.Generic;
using System.ServiceModel;

namespace NortaVio.DSS.SmsProxy.Service
{
	/// <summary>
	/// Сервис.
	/// </summary>
	[ServiceContract(SessionMode = SessionMode.Allowed,
		Namespace = "http://sms-proxy.example/services/2018/02/16")]
	public interface ISmsService
	{
		#region Методы

		/// <summary>
		/// Отправка сообщения.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		/// <param name="parameters">Дополнительные параметры.</param>
		[OperationContract]
		void SendMessage(string message, IDictionary<string, string> parameters);

		#endregion
	}
}
