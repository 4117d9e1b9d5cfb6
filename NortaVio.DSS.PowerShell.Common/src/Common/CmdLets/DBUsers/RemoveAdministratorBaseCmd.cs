/*
 * Removes one administrator account, named by the mandatory UserName, from the database of the
 * current instance. The work runs inside a DSSTransactionManager scope, and the manager must be an
 * InstanceManagerWithDatabase; a null manager throws InvalidOperationException.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.DBUsers
{
	/// <summary>
	/// Командлет удаления учётной записи администратора системы DSS.
	/// </summary>
	public abstract class RemoveAdministratorBaseCmd : Instance.InstanceBaseCmd
	{
		/// <summary>
		/// Параметр указывает имя учётной записи администратора.
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Имя учётной записи администратора.")]
		[ValidateNotNullOrEmpty]
		public string UserName { get; set; }

		protected override bool AnonymusServiceContainer => false;

		protected override void ProcessRecordOverride()
		{
			// The manager lookup happens inside the transaction scope, so a null-manager exception
			// also leaves through the using block.
			using (var tran = new DSSTransactionManager()) {
				var instanceManager = (InstanceManagerWithDatabase)GetInstanceManager();
				if (instanceManager == null) {
					throw new InvalidOperationException("Предоставленный менеджер экземпляра не наследует тип " + typeof(InstanceManagerWithDatabase).FullName);
				}

				instanceManager.UnregisterAdministrator(tran, instanceManager.DbName, UserName);
				// Clearing EnableRollback is the last statement in the scope, so it runs only if
				// UnregisterAdministrator returned without throwing.
				tran.EnableRollback = false;
			}
		}
	}
}
