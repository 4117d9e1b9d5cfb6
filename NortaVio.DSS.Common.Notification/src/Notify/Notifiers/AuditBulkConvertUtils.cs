/*
 * Turns a sequence of AuditMessage objects into one DataTable named Audit, with one row per
 * message. ToDataTable creates the table with a fixed set of typed columns, and FillRow then
 * copies each message's properties into a new row by column name. The column name constants are
 * shared by both steps, so a column must be added in both places to be filled.
 */
using System.Collections.Generic;
using System.Data;
using NortaVio.DSS.Common.Notification.Audit;

namespace NortaVio.DSS.Common.Notification.Notify.Notifiers
{
	/// <summary>
	/// Helper class. Wraps DataTable converting and filling.
	/// </summary>
	public static class AuditBulkConvertUtils
	{
		/// <summary>
		/// These column names are used both when defining the table and when filling rows. A name
		/// set in FillRow but missing from CreateDataTable makes the row indexer throw.
		/// </summary>
		private const string UniqueIdColumn = "UniqueId";
		private const string RoleIdColumn = "RoleId";
		private const string EventLevelColumn = "EventLevel";
		private const string SourceColumn = "Source";
		private const string SourceDetailsColumn = "SourceDetails";
		private const string CodeColumn = "Code";
		private const string DataColumn = "Data";
		private const string DateColumn = "Date";
		private const string ExtDataColumn = "ExtendedData";
		private const string UserIdColumn = "UserID";
		private const string LoginColumn = "Login";
		private const string RealmColumn = "Realm";
		private const string DelegatedUserIdColumn = "DelegatedUserId";
		private const string DelegatedUserLoginColumn = "DelegatedUserLogin";

		private const string TableName = "Audit";

		/// <summary>
		/// Creates a new DataTable instance.
		/// </summary>
		/// <returns>Returns a new DataTable instance.</returns>
		private static DataTable CreateDataTable()
		{
			// Column order here differs from the order of the constants. Rows are filled by name,
			// so that order does not affect FillRow. Code, EventLevel and RoleId are int, Date is
			// DateTime, and the rest are strings.
			return new DataTable(TableName)
			{
				Columns =
				{
					{ CodeColumn, typeof (int) },
					{ SourceColumn, typeof (string) },
					{ SourceDetailsColumn, typeof (string) },
					{ DataColumn, typeof (string) },
					{ DateColumn, typeof (System.DateTime) },
					{ ExtDataColumn, typeof (string) },
					{ UserIdColumn, typeof (string) },
					{ LoginColumn, typeof (string) },
					{ RealmColumn, typeof (string) },
					{ DelegatedUserIdColumn, typeof (string) },
					{ DelegatedUserLoginColumn, typeof (string) },
					{ EventLevelColumn, typeof (int) },
					{ UniqueIdColumn, typeof (string) },
					{ RoleIdColumn, typeof (int) }
				}
			};
		}

		/// <summary>
		/// Converts messages enumerable to DataTable.
		/// </summary>
		/// <param name="messages">Messages list.</param>
		/// <returns>Returns DataTable that can be passed to Audit SP.</returns>
		public static DataTable ToDataTable(IEnumerable<AuditMessage> messages)
		{
			// An empty sequence gives a table with all its columns and no rows. NewRow only
			// creates a row with the table's schema, and the row is added after it is filled.
			DataTable result = CreateDataTable();
			foreach (AuditMessage message in messages)
			{
				DataRow row = result.NewRow();
				FillRow(message, row);
				result.Rows.Add(row);
			}
			return result;
		}

		private static void FillRow(AuditMessage item, DataRow row)
		{
			row[CodeColumn] = item.EventId;
			// Source is stored in its string form to fit the string column.
			row[SourceColumn] = item.Source.ToString();
			row[SourceDetailsColumn] = item.SourceDetails;
			row[DataColumn] = item.Text;
			row[DateColumn] = item.Date;
			row[ExtDataColumn] = item.ExtendedData;
			row[UserIdColumn] = item.UserId;
			row[LoginColumn] = item.Login;
			row[RealmColumn] = item.Realm;
			row[DelegatedUserIdColumn] = item.DelegatedUserId;
			row[DelegatedUserLoginColumn] = item.DelegatedUserLogin;
			// Level is cast to int to match the int EventLevel column.
			row[EventLevelColumn] = (int)item.Level;
			row[UniqueIdColumn] = item.UniqueId;
			row[RoleIdColumn] = item.RoleId;
		}
	}
}
