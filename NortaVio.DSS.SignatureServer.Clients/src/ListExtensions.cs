using System.Collections.Generic;

using NortaVio.DSS.SignatureServer.Models;

namespace NortaVio.DSS.SignatureServer.Clients
{
	/// <summary>
	/// дополнительные методы расширения для работы со списками параметров
	/// </summary>
	public static class ListExtensions
	{
		/// <summary>
		/// добавляет параметр со значением в список
		/// </summary>
		/// <param name="parameters"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public static void Add(this IList<DssTransactionParameter> parameters, string key, string value)
		{
			// Adds a new entry every time, even when the key is already in the list, so a
			// duplicate name yields two parameters.
			parameters.Add(new DssTransactionParameter { Name = key, Value = value });
		}
	}
}
