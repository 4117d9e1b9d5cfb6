namespace NortaVio.DSS.PowerShell.Common
{
	using System;

	/// <summary>
	/// Фатальное исключение для пользовательской ошибки.
	/// </summary>
	public class CustomFatalException : Exception
	{
		/// <summary>
		/// Конструктивол исключения.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		public CustomFatalException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CustomFatalException"/>.
		/// </summary>
		/// <param name="message">Сообщение об ошибке.</param>
		/// <param name="exc">Необработанное исключение.</param>
		public CustomFatalException(string message, Exception exc)
			: base(message, exc)
		{
		}
	}
}
