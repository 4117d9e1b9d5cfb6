using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.SmsProxy.Service.Diagnostics
{
	/// <summary>
	/// Код события
	/// </summary>
	public enum EventCodeEnum
	{
		/// <summary>
		/// Common Error
		/// </summary>
		GenericError = 1337,
		/// <summary>
		/// Notification error
		/// </summary>
		NotificationError = 1338
	}
}
