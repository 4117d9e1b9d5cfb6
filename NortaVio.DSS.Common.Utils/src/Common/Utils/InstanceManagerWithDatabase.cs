/*
 * Grants and removes SQL Server access for an application instance: server logins, database users,
 * the CONNECT permission and role membership, plus a listing of role members. Each database method
 * opens its own short-lived SqlConnection with a connection string obtained from the shared
 * SqlCfgManager. Its ConnectionInfo supplies the account name, password and account type that
 * every step reads. The register methods check, create, grant and add to a role in that order, and
 * after each change they make they push the matching undo method onto the passed
 * DSSTransactionManager. Role names come from virtual properties that subclasses must override.
 */
namespace NortaVio.DSS.Common.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Sql;
    using System.Data.SqlClient;
    using System.IO;
    using System.Security.Principal;
	using Microsoft.SqlServer.Management.Common;
	using Microsoft.SqlServer.Management.Smo;

	/// <summary>
	/// Секция содержит поля и методы класса, необходимые для развёртывания и управления Рабочим местом Администратора DSS
	/// </summary>
	public class InstanceManagerWithDatabase : InstanceManagerBase
	{
        /// <summary>
        /// Имя экземпляра SQL сервера
        /// </summary>
        public string SqlServerName
        {
	        // Reads through to the shared ConnectionInfo on each call, so it reflects later
	        // changes to that object.
	        get { return SqlCfgManager.ConnectionInfo.ServerName; }
        }

        /// <summary>
        /// Имя базы данных
        /// </summary>
        public string DbName
        {
	        get { return SqlCfgManager.ConnectionInfo.DatabaseName; }
        }

        /// <summary>
        /// Shared state for every method here: connection strings, the SQL version and the service
        /// account name, password and type all come from it, and IsUserExists, RegisterSqlUser and
        /// the four-argument RegisterAdministrator write account details back into it.
        /// </summary>
        protected SqlConfigurationManager SqlCfgManager { get; set; }

        /// <summary>
        /// Имя роли в SQL сервере
        /// </summary>
        protected virtual string SqlRoleName
	    {
		    // Throws unless a subclass overrides it; RegisterSqlUser reads it only after granting
		    // CONNECT, so a missing override fails midway with the grant's undo already pushed.
		    get { throw new InstanceManagerException("Не задано имя роли в SQL сервере."); }
	    }

	    /// <summary>
	    /// Имя роли Администратора DSS в SQL сервере
	    /// </summary>
	    protected virtual string AdministratorRoleName
	    {
		    // Throws unless overridden; RegisterAdministrator and GetAdministrators both read it,
		    // so a subclass that uses them must supply the role name.
		    get { throw new InstanceManagerException("Не задано имя роли в Администратора DSS на SQL сервере."); }
	    }

        /// <summary>
        /// Требовать выполнить удаление и создание базы данных, при проведении развёртывания экземпляра приложения
        /// </summary>
        /// <remarks>
        /// По умолчанию установлено в True</remarks>
        public bool DropDB { get; set; }

	    #region Конструкторы

		/// <summary>
		/// На основании параметров описывающих приложение инициализировать имя сайта <see cref="InstanceManagerBase.SiteName"/>
		/// </summary>
		/// <param name="siteID">Идентификатор сайта IIS. Если <paramref name="siteID"/> = -1, то сайт по умолчанию</param>
		/// <param name="appName">Имя приложения DSS. Например, для доступа к терминальному приложению, пользователю неоходимо перейти по адресу http://server/dssadm</param>
		/// <param name="sqlConnInfo">Reference to <see cref="SQLConnectionInfo"/></param>
		public InstanceManagerWithDatabase(int siteID, string appName, SQLConnectionInfo sqlConnInfo)
			: base(siteID, appName)
		{
			// Unlike the other constructor, this one does not check ServerName or DatabaseName for
			// empty values.
			SqlCfgManager = new SqlConfigurationManager(sqlConnInfo);
			DropDB = true;
		}

		/// <summary>
		/// Инициализировать некоторые свойства класса
		/// </summary>
		/// <param name="siteName">Имя сайта в IIS (для обращения к Рабочему месту Администратора DSS, пользователю неоходимо перейти по адресу http://siteName/appName)</param>
		/// <param name="appName">Имя приложения DSS. Например, для доступа к терминальному приложению, пользователю неоходимо перейти по адресу http://server/dssadm</param>
		/// <param name="displayName">Отображаемое имя (идентификация пользователю)</param>
		/// <param name="sqlConnInfo">Reference to <see cref="SQLConnectionInfo"/></param>
		public InstanceManagerWithDatabase(string siteName, string appName, string displayName, SQLConnectionInfo sqlConnInfo)
			: base(siteName, appName, displayName)
		{
			// Empty names are rejected before any SQL work, because SqlServerName and DbName read
			// them and CreateLogin uses DbName as the default database.
			if (string.IsNullOrEmpty(sqlConnInfo.ServerName))
				throw new InstanceManagerException("Не задано имя SQL сервера. Параметр ServerName");

			if (string.IsNullOrEmpty(sqlConnInfo.DatabaseName))
				throw new InstanceManagerException("Не задано имя базы данных. Параметр DatabaseName");

			SqlCfgManager = new SqlConfigurationManager(sqlConnInfo);
			DropDB = true;
		}

		#endregion

		/// <summary>
		/// Builds a unique log path under the local application data Temp folder, for example
		/// ...\Temp\ValdeTra_DSS_DbMigration_&lt;ProductType&gt;_&lt;new guid&gt;.log; the guid
		/// keeps repeated migrations from sharing one file.
		/// </summary>
		protected string GetFilePathForDbMigrationTrace()
        {
	        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Temp",
		        @"ValdeTra_DSS_DbMigration_" + ProductType.ToString() + @"_" + Guid.NewGuid().ToString() + @".log");
        }

		/// <summary>
		/// Doubles each closing bracket so the value can sit inside [...] in SQL text; for example
		/// a]b becomes a]]b. Null passes through unchanged.
		/// </summary>
		private static string EscapeIdentifier(string value)
		{
			return value == null ? value : value.Replace("]", "]]");
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a '...' literal; for example it's
		/// becomes it''s. Null passes through unchanged.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		/// <summary>
		/// Counts matching rows in master's sys.server_principals and reports whether the count is
		/// nonzero; any account type other than SqlAccount and Windows throws.
		/// </summary>
		protected bool IsLoginExists()
		{
			string connectionStringToMaster = SqlCfgManager.GetUserConnectionStringForDatabase("master");
			string filterByType = "<UNKNOWN>";
			string filter = string.Empty;
			string accountName = string.Empty;
			switch (SqlCfgManager.ConnectionInfo.AccountType)
			{
				// SQL logins are matched by name and principal type S, a SQL login.
				case SQLConnectionInfo.ServiceAccountType.SqlAccount:
					filter = "name = @accountName";
					accountName = SqlCfgManager.ConnectionInfo.ServiceAccountName;
					filterByType = string.Format("type = '{0}'", "S");
					break;
				// Windows accounts are matched by SID through SUSER_SID, so different spellings of
				// the same account still match; types U and G cover Windows users and groups, and
				// NTAccount.Value supplies the name passed in.
				case SQLConnectionInfo.ServiceAccountType.Windows:
					var nta = new NTAccount(SqlCfgManager.ConnectionInfo.ServiceAccountName);
					filterByType = string.Format("(type = '{0}' OR type = '{1}')", "U", "G");
					filter = "sid = SUSER_SID(@accountName)";
					accountName = nta.Value;
					break;
				default:
					throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
						SqlCfgManager.ConnectionInfo.AccountType));
			}

			using (var conn = new SqlConnection(connectionStringToMaster))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText =
						string.Format("SELECT COUNT(*) FROM sys.server_principals WHERE {0} AND {1}", filter, filterByType);
					// The account name travels as a parameter, with null replaced by an empty
					// string; only the filter fragments are formatted into the text.
					c.Parameters.AddWithValue("@accountName", accountName ?? string.Empty);
					using (var reader = c.ExecuteReader())
					{
						// COUNT(*) yields one row, whose first column holds the number of matching
						// principals.
						if (!reader.HasRows)
							return false;

						reader.Read();

						return reader.GetInt32(0) != 0;
					}
				}
			}
		}

		/// <summary>
		/// Runs the existence query for the configured account in the given database and, when a
		/// row comes back, returns true after syncing the stored account name with the name the
		/// database reported.
		/// </summary>
		protected bool IsUserExists(string dbName)
		{
			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			string getUserNameSqlCmd = string.Empty;
			switch (SqlCfgManager.ConnectionInfo.AccountType)
			{
				case SQLConnectionInfo.ServiceAccountType.SqlAccount:
					// The resource template receives the quote-escaped account name and the
					// principal type codes as format arguments.
					getUserNameSqlCmd = string.Format(Properties.Resources.SqlCmd_IsSqlUserExists, EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountName), "S");
					break;
				case SQLConnectionInfo.ServiceAccountType.Windows:
					var nta = new NTAccount(SqlCfgManager.ConnectionInfo.ServiceAccountName);
					getUserNameSqlCmd = string.Format(Properties.Resources.SqlCmd_IsWindowsUserExists, EscapeLiteral(nta.Value), "U", "G");
					break;
				default:
					throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
						SqlCfgManager.ConnectionInfo.AccountType));
			}

			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = getUserNameSqlCmd;
					using (var reader = c.ExecuteReader())
					{
						if (!reader.HasRows)
							return false;

						reader.Read();
						// The first column of the first row is taken as the database user's name.
						string name = reader.GetString(0);
						switch (SqlCfgManager.ConnectionInfo.AccountType)
						{
							case SQLConnectionInfo.ServiceAccountType.SqlAccount:
								// Side effect: the configured SQL account name is replaced by the
								// returned name, keeping the existing password, so later
								// GetUserName calls use the database's spelling.
								SqlCfgManager.SetSqlServiceAccount(name, SqlCfgManager.ConnectionInfo.ServiceAccountPassword);
								break;
							case SQLConnectionInfo.ServiceAccountType.Windows:
								// For Windows accounts the name is adopted only when it does not
								// contain dbo; otherwise the configured account name stays in
								// place.
								if (!name.Contains("dbo"))
									SqlCfgManager.SetWinServiceAccount(name);
								break;
							default:
								throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
									SqlCfgManager.ConnectionInfo.AccountType));
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Creates a server login for the configured account in master and returns true only if
		/// IsLoginExists then finds it; a failing statement throws from ExecuteNonQuery instead.
		/// </summary>
		private bool CreateLogin()
		{
			var connectionStringToMaster = SqlCfgManager.GetUserConnectionStringForDatabase("master");
			string createLoginSqlCmd = string.Empty;
			switch (SqlCfgManager.ConnectionInfo.AccountType)
			{
				case SQLConnectionInfo.ServiceAccountType.SqlAccount:
					// The default database is DbName from the connection info, not a per-call
					// argument; names are bracket-escaped and the password quote-escaped.
					createLoginSqlCmd = string.Format(@"CREATE LOGIN [{0}] WITH PASSWORD = '{1}', DEFAULT_DATABASE = [{2}]", EscapeIdentifier(SqlCfgManager.ConnectionInfo.ServiceAccountName), EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountPassword), EscapeIdentifier(DbName));
					break;
				case SQLConnectionInfo.ServiceAccountType.Windows:
					var nta = new NTAccount(SqlCfgManager.ConnectionInfo.ServiceAccountName);
					// Windows logins use the NTAccount form of the name and take no password.
					createLoginSqlCmd = string.Format(@"CREATE LOGIN [{0}] FROM WINDOWS WITH DEFAULT_DATABASE = [{1}]", EscapeIdentifier(nta.Value), EscapeIdentifier(DbName));
					break;
				default:
					throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
						SqlCfgManager.ConnectionInfo.AccountType));
			}

			using (var conn = new SqlConnection(connectionStringToMaster))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = createLoginSqlCmd;
					c.ExecuteNonQuery();
				}
			}

			return IsLoginExists();
		}

		/// <summary>
		/// Undo step for login creation; when the login is already gone it just returns, so a
		/// repeated call does nothing.
		/// </summary>
		protected void DropLogin()
		{
			if (!IsLoginExists())
				return;

			var connectionStringToMaster = SqlCfgManager.GetUserConnectionStringForDatabase("master");
			// GetUserName yields the NTAccount form for Windows accounts, matching the name
			// CreateLogin used.
			string userName = GetUserName();            
            using (var conn = new SqlConnection(connectionStringToMaster))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = string.Format("DROP LOGIN [{0}]", EscapeIdentifier(userName));
					c.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Calls IsUserExists first, which may rewrite the stored account name, so the name dropped
		/// below is the one the database reported.
		/// </summary>
		protected void DropUser(string dbName)
		{
			if (!IsUserExists(dbName))
				return;

			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			string userName = GetUserName();
			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = string.Format(Properties.Resources.SqlCmd_DropUser, EscapeLiteral(userName));
					c.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Adapter with the params object[] shape passed to transMgr.Push; p[0] is the database
		/// name, and a non-string value reaches DropUser as null.
		/// </summary>
		private void DropUserTransactionWrapper(params object[] p)
		{
			DropUser(p[0] as string);
		}

		/// <summary>
		/// Creates the database user from a resource template, passing the quote-escaped configured
		/// name as both format arguments, then confirms with IsUserExists, which also syncs the
		/// stored name.
		/// </summary>
		private bool CreateUser(string dbName)
		{
			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			string createUserSqlCmd = string.Empty;
			switch (SqlCfgManager.ConnectionInfo.AccountType)
			{
				case SQLConnectionInfo.ServiceAccountType.SqlAccount:
					createUserSqlCmd = string.Format(Properties.Resources.SqlCmd_CreateSqlUser, EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountName), EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountName));
					break;
				case SQLConnectionInfo.ServiceAccountType.Windows:
					// The Windows case also passes the configured name as stored, not the
					// NTAccount form used elsewhere.
					createUserSqlCmd = string.Format(Properties.Resources.SqlCmd_CreateWinUser, EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountName), EscapeLiteral(SqlCfgManager.ConnectionInfo.ServiceAccountName));
					break;
				default:
					throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
						SqlCfgManager.ConnectionInfo.AccountType));
			}

			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = createUserSqlCmd;
					c.ExecuteNonQuery();
				}
			}

			return IsUserExists(dbName);
		}

        /// <summary>
        /// Formats the GetUserName result into the SqlCmd_GrantConnect template and runs it in the
        /// given database.
        /// </summary>
        private void GrantConnect(string dbName)
        {
            var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
            string userName = GetUserName();
            using (var conn = new SqlConnection(connectionStringToDb))
            {
                conn.Open();
                using (var c = new SqlCommand())
                {
                    c.Connection = conn;
                    c.CommandType = CommandType.Text;
                    c.CommandText = string.Format(Properties.Resources.SqlCmd_GrantConnect, userName);
                    c.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Undo adapter pushed by the register methods; p[0] is the database name.
        /// </summary>
        private void RevokeConnectTransactionWrapper(params object[] p)
        {
            RevokeConnect(p[0] as string);
        }
        /// <summary>
        /// Reverses GrantConnect with the SqlCmd_RevokeConnect template, using the same GetUserName
        /// result.
        /// </summary>
        protected void RevokeConnect(string dbName)
        {
            var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
            string userName = GetUserName();

            using (var conn = new SqlConnection(connectionStringToDb))
            {
                conn.Open();
                using (var c = new SqlCommand())
                {
                    c.Connection = conn;
                    c.CommandType = CommandType.Text;
                    c.CommandText = string.Format(Properties.Resources.SqlCmd_RevokeConnect, userName);
                    c.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Single source of the principal name used by the grant, revoke, role and drop methods:
        /// the stored name for SQL accounts, the NTAccount.Value form for Windows accounts.
        /// </summary>
        private string GetUserName()
        {
            string userName = string.Empty;
            switch (SqlCfgManager.ConnectionInfo.AccountType)
            {
                case SQLConnectionInfo.ServiceAccountType.SqlAccount:
                    userName = SqlCfgManager.ConnectionInfo.ServiceAccountName;
                    break;
                case SQLConnectionInfo.ServiceAccountType.Windows:
                    var nta = new NTAccount(SqlCfgManager.ConnectionInfo.ServiceAccountName);
                    userName = nta.Value;
                    break;
                default:
                    throw new InstanceManagerException(string.Format("Тип учетной записи [{0}] в SQL сервере не поддерживается.",
                        SqlCfgManager.ConnectionInfo.AccountType));
            }
            return userName;
        }

		/// <summary>
		/// Adds the current account to roleName in dbName; the statement template depends on the
		/// server version read from SqlCfgManager.
		/// </summary>
		private void AddRoleMember(string dbName, String roleName)
		{
			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			string userName = GetUserName();
			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				// Version compares component by component: a 10.50 server uses
				// SqlCmd_AddRoleMember, while 11.0 or later uses SqlCmd_AlterRoleAddMember.
				if (SqlCfgManager.SqlVersion < new Version(11, 0))
				{
					using (var c = new SqlCommand())
					{
						c.Connection = conn;
						c.CommandType = CommandType.Text;
						c.CommandText = string.Format(Properties.Resources.SqlCmd_AddRoleMember, roleName, userName);
						c.ExecuteNonQuery();
					}
				}
				else
				{
					using (var c = new SqlCommand())
					{
						c.Connection = conn;
						c.CommandType = CommandType.Text;
						c.CommandText = string.Format(Properties.Resources.SqlCmd_AlterRoleAddMember, roleName, userName);
						c.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Mirror of AddRoleMember and its undo step; servers below 11.0 use SqlCmd_DropRoleMember,
		/// others SqlCmd_AlterRoleDropMember.
		/// </summary>
		protected void DropRoleMember(string dbName, String roleName)
		{
			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			string userName = GetUserName();
			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				if (SqlCfgManager.SqlVersion < new Version(11, 0))
				{
					using (var c = new SqlCommand())
					{
						c.Connection = conn;
						c.CommandType = CommandType.Text;
						c.CommandText = string.Format(Properties.Resources.SqlCmd_DropRoleMember, roleName, userName);
						c.ExecuteNonQuery();
					}
				}
				else
				{
					using (var c = new SqlCommand())
					{
						c.Connection = conn;
						c.CommandType = CommandType.Text;
						c.CommandText = string.Format(Properties.Resources.SqlCmd_AlterRoleDropMember, roleName, userName);
						c.ExecuteNonQuery();
					}
				}
			}
		}
		
		/// <summary>
		/// Expects exactly two entries, database then role name; any other shape is ignored without
		/// error.
		/// </summary>
		private void DropRoleMemberTransactionWrapper(params object[] p)
		{
			if (p == null || p.Length != 2)
				return;

			DropRoleMember(p[0] as string, p[1] as string);
		}

		/// <summary>
		/// Gives the service account access to dbName in four steps, each followed by pushing its
		/// undo: login, database user, CONNECT, then membership in SqlRoleName.
		/// </summary>
		protected void RegisterSqlUser(DSSTransactionManager transMgr, string dbName)
		{
			// With a SQL account and no name, an account is generated: the name comes from a
			// resource template filled with machine name, site id and application name, the
			// password is a random 8-character Fair-complexity value, and both are stored into
			// ConnectionInfo.
			if (SqlCfgManager.ConnectionInfo.AccountType == SQLConnectionInfo.ServiceAccountType.SqlAccount &&
			    string.IsNullOrEmpty(SqlCfgManager.ConnectionInfo.ServiceAccountName))
			{
				string sqlLogin = string.Format(Properties.Resources.SQLAccountNameTemplate, Environment.MachineName, SiteId, ApplicationName);
				string sqlPassword = Security.RandomGenerator.Generate(8, Security.ComplexityEnum.Fair);
				SqlCfgManager.SetSqlServiceAccount(sqlLogin, sqlPassword);
			}

			// DropLogin and the user drop are pushed only when this call created the principal;
			// principals that already existed get no undo entry.
			if (!IsLoginExists())
			{
				if (!CreateLogin())
					throw new InstanceManagerException(string.Format("Не удалось создать логин [{0}] на SQL сервере. Тип аутентификации {1}", SqlCfgManager.ConnectionInfo.ServiceAccountName, SqlCfgManager.ConnectionInfo.AccountType));

				transMgr.Push(DropLogin);
			}

			if (!IsUserExists(dbName))
			{
				if (!CreateUser(dbName))
					throw new InstanceManagerException(string.Format("Не удалось создать пользователя [{0}] в базе данных {1} на SQL сервере. Тип аутентификации {2}", SqlCfgManager.ConnectionInfo.ServiceAccountName, SqlCfgManager.ConnectionInfo.DatabaseName, SqlCfgManager.ConnectionInfo.AccountType));

				transMgr.Push(DropUserTransactionWrapper, dbName);
			}

            // CONNECT and role membership are applied and their undo pushed on every call, even
            // when login and user already existed.
            GrantConnect(dbName);
            transMgr.Push(RevokeConnectTransactionWrapper, dbName);
            
			AddRoleMember(dbName, SqlRoleName);
			transMgr.Push(DropRoleMemberTransactionWrapper, dbName, SqlRoleName);
		}

		/// <summary>
		/// Overwrites the shared ConnectionInfo name and password before delegating; the new values
		/// stay in SqlCfgManager after the call returns.
		/// </summary>
		public void RegisterAdministrator(DSSTransactionManager transMgr, string dbName, string userName, string password)
		{
			SqlCfgManager.ConnectionInfo.ServiceAccountName = userName;
			SqlCfgManager.ConnectionInfo.ServiceAccountPassword = password;
			RegisterAdministrator(transMgr, dbName);
		}

		/// <summary>
		/// Same sequence as RegisterSqlUser but with AdministratorRoleName and no generated
		/// account; the configuration must pass ValidateUserOnlyConfiguration first.
		/// </summary>
		public void RegisterAdministrator(DSSTransactionManager transMgr, string dbName)
		{
			// A SQL account with an empty password is rejected before any server call.
			if (SqlCfgManager.ConnectionInfo.AccountType == SQLConnectionInfo.ServiceAccountType.SqlAccount &&
				string.IsNullOrEmpty(SqlCfgManager.ConnectionInfo.ServiceAccountPassword))
				throw new System.InvalidOperationException("Не задан пароль для учётной записи Администратора [" + SqlCfgManager.ConnectionInfo.ServiceAccountName + "]");

			if (!SqlCfgManager.ValidateUserOnlyConfiguration())
				throw new System.InvalidOperationException("Не удалось определить тип подключения к базе данных. " + SqlCfgManager.IntegratedError);

			if (!IsLoginExists())
			{
				if (!CreateLogin())
					throw new InstanceManagerException(string.Format("Не удалось создать логин [{0}] на SQL сервере. Тип аутентификации {1}", SqlCfgManager.ConnectionInfo.ServiceAccountName, SqlCfgManager.ConnectionInfo.AccountType));

				transMgr.Push(DropLogin);
			}

			if (!IsUserExists(dbName))
			{
				if (!CreateUser(dbName))
					throw new InstanceManagerException(string.Format("Не удалось создать пользователя [{0}] в базе данных {1} на SQL сервере. Тип аутентификации {2}", SqlCfgManager.ConnectionInfo.ServiceAccountName, SqlCfgManager.ConnectionInfo.DatabaseName, SqlCfgManager.ConnectionInfo.AccountType));

				transMgr.Push(DropUserTransactionWrapper, dbName);
			}

            GrantConnect(dbName);
            transMgr.Push(RevokeConnectTransactionWrapper, dbName);

			AddRoleMember(dbName, AdministratorRoleName);
			transMgr.Push(DropRoleMemberTransactionWrapper, dbName, AdministratorRoleName);
		}

		/// <summary>
		/// Sets only the name; the password remains whatever ConnectionInfo already held.
		/// </summary>
		public void UnregisterAdministrator(DSSTransactionManager transMgr, string dbName, string userName)
		{
			SqlCfgManager.ConnectionInfo.ServiceAccountName = userName;
			UnregisterAdministrator(transMgr, dbName);
		}

		/// <summary>
		/// Only the database user is dropped, after the same password and configuration checks as
		/// registration; a missing user makes the call a no-op.
		/// </summary>
		public void UnregisterAdministrator(DSSTransactionManager transMgr, string dbName)
		{
			if (SqlCfgManager.ConnectionInfo.AccountType == SQLConnectionInfo.ServiceAccountType.SqlAccount && string.IsNullOrEmpty(SqlCfgManager.ConnectionInfo.ServiceAccountPassword))
				throw new System.InvalidOperationException("Не задан пароль для учётной записи Администратора [" + SqlCfgManager.ConnectionInfo.ServiceAccountName + "]");

			if (!SqlCfgManager.ValidateUserOnlyConfiguration())
				throw new System.InvalidOperationException("Не удалось определить тип подключения к базе данных. " + SqlCfgManager.IntegratedError);

			DropUser(dbName);
		}

		/// <summary>
		/// Lists the first column of every row returned by the SqlCmd_GetRoleMember query for
		/// AdministratorRoleName; no rows gives an empty list.
		/// </summary>
		public List<string> GetAdministrators(string dbName)
		{
			if (!SqlCfgManager.ValidateUserOnlyConfiguration())
				throw new System.InvalidOperationException("Не удалось определить конфигурацию подключения к SQL серверу. " + SqlCfgManager.IntegratedError);

			var connectionStringToDb = SqlCfgManager.GetUserConnectionStringForDatabase(dbName);
			using (var conn = new SqlConnection(connectionStringToDb))
			{
				conn.Open();
				using (var c = new SqlCommand())
				{
					c.Connection = conn;
					c.CommandType = CommandType.Text;
					c.CommandText = string.Format(Properties.Resources.SqlCmd_GetRoleMember, AdministratorRoleName);
					// SequentialAccess is enough because only column 0 is read, once per row.
					using (var reader = c.ExecuteReader(CommandBehavior.SequentialAccess))
					{
						if (!reader.HasRows)
							return new List<string>();

						// The first Read happens here so the do-while can add that row before
						// advancing; the loop ends when Read returns false.
						reader.Read();
						List<string> administrators = new List<string>();
						do
						{
							string administratorName = reader.GetString(0);
							administrators.Add(administratorName);
						} while (reader.Read());
						return administrators;
					}
				}
			}
		}
	}
}
