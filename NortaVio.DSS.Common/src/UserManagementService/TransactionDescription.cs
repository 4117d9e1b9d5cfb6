/*
 * Plain holder pairing a Type string with a Caption string.
 */
namespace NortaVio.DSS.Common.UserManagementService
{
    public class TransactionDescription
    {
        public string Type { get; set; }

        public string Caption { get; set; }
    }
}
