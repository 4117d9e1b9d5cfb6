using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.UserManagementService.Filtration
{
    /// <summary>
	/// Sorting order
	/// </summary>
	[DataContract]
	public enum FilterOrdersEnum
	{
		/// <summary>
		/// ASC
		/// </summary>
		[EnumMember]
		ASC = 0,
		/// <summary>
		/// DESC
		/// </summary>
		[EnumMember]
		DESC = 1
	}
}
