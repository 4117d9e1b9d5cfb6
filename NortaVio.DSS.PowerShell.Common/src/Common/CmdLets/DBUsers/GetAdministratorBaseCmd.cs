/*
 * Lists the administrator accounts of the database behind the current instance, for which it needs
 * an InstanceManagerWithDatabase and a non-anonymous service container.
 */
using System;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.DBUsers
{
	/// <summary>
	/// Командлет получения списка учётных записей администраторов системы DSS.
	/// </summary>
	public abstract class GetAdministratorBaseCmd : Instance.InstanceBaseCmd
	{
		protected override bool AnonymusServiceContainer => false;

		protected override void ProcessRecordOverride()
		{
			var instanceManager = (InstanceManagerWithDatabase)GetInstanceManager();
			if (instanceManager == null) {
				throw new InvalidOperationException("Предоставленный менеджер экземпляра не наследует тип " + typeof(InstanceManagerWithDatabase).FullName);
			}

			// Passing true enumerates the returned collection, so each administrator becomes a
			// separate pipeline object.
			WriteObject(instanceManager.GetAdministrators(instanceManager.DbName), true);
		}
	}
}
