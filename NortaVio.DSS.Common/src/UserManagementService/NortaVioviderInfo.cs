using System.Runtime.Serialization;
namespace NortaVio.DSS.Common.UserManagementService
{
    /// <summary>
    /// Id, name, description and profile type of a NortaViovider entry, as listed in UmsPolicy.
    /// </summary>
    [DataContract]
    public class NortaVioviderInfo
    {
        [DataMember]
        public string Id
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Description
        {
            get;
            set;
        }

        [DataMember]
        public NortaVioviderProfileType Type
        {
            get;
            set;
        }
    }
}
