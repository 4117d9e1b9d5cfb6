using System;

namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    /// <summary>
    /// Указывает на то, что череез PowerShell необходимы права администратора для запуска cmdlet. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class AdministratorPermissionAttribute : System.Attribute
    {
    }
}
