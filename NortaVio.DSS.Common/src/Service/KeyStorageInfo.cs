/*
 * Pairs a storage type with storage data, and the MyDss data subtype adds a system name and a list
 * of Kids.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class KeyStorageInfo
    {
        [DataMember]
        public KeyStorageType StorageType { get; set; }
        [DataMember]
        public KeyStorageInfoData Data { get; set; }

    }

    [DataContract]
    public class KeyStorageInfoData
    {
        /// <summary>
        /// This property has no DataMember, so DataContractSerializer leaves Description out.
        /// </summary>
        public string Description { get; set; }
    }

    [DataContract]
    public class MyDssKeyStorageInfoData : KeyStorageInfoData
    {
        [DataMember]
        public string MyDssSystem { get; set; }

        [DataMember]
        public List<string> Kids { get; set; }
    }
}
