using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.DBUsers
{
	/// <summary>
	/// Командлет добавления учётной записи администратора системы DSS.
	/// </summary>
	public abstract class AddAdministratorBaseCmd : Instance.InstanceBaseCmd
	{
		/// <summary>
		/// Параметр указывает имя учётной записи администратора.
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Имя учётной записи администратора.")]
		[ValidateNotNullOrEmpty]
		public string UserName { get; set; }

		/// <summary>
		/// Параметр указывает пароль администратора.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Пароль учётной записи администратора.")]
		[ValidateNotNullOrEmpty]
		public string Password { get; set; }

		/// <summary>
		/// Возвращает или задаёт булевый признак указывающий, чтоуказанный в <see cref="InstanceBaseCmd.Instance">свойстве.</see> экземпляр предоставляет анонимное создание сервис-контейнера.
		/// </summary>
		protected override bool AnonymusServiceContainer => false;

		/// <summary>
		/// Runs inside a transaction that is committed only if registration completes without an
		/// exception.
		/// </summary>
		protected override void ProcessRecordOverride()
		{
			using (var tran = new DSSTransactionManager()) {
				// A direct cast throws InvalidCastException for a wrong type; the null check below
				// catches only a null manager.
				var instanceManager = (InstanceManagerWithDatabase)GetInstanceManager();
				if (instanceManager == null) {
					throw new InvalidOperationException("Предоставленный менеджер экземпляра не наследует тип " + typeof(InstanceManagerWithDatabase).FullName);
				}

				// Registration receives the transaction, database name, user name and password.
				instanceManager.RegisterAdministrator(tran, instanceManager.DbName, UserName, Password);
				// Clearing the rollback flag before disposal keeps the registration; if the line
				// is skipped, the transaction is rolled back on dispose.
				tran.EnableRollback = false;
			}
		}
	}
}
