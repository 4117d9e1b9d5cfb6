/*
 * String constants for callback type names and their parameter keys, so code that raises a
 * callback and code that handles it match on the same names.
 */
using System.ComponentModel.DataAnnotations;
using NortaVio.DSS.Common.UserManagementService.Filtration;

namespace NortaVio.DSS.Common.Service
{
    public static class DssCallbackParams
    {
        public const string UserId = "UserId";
        public const string AnonUserId = "AnonUserId";
    }

    public static class DssCallbackTypes
    {
        public const string UserDeleted = "UserDeleted";
        public const string AnonDeviceAssigned = "AnonDeviceAssigned";
    }

}
