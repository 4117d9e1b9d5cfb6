/*
 * Data-contract settings for one test container: whether it runs, its name and type, an optional
 * testing interval in minutes, string parameters, test names and tracking settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    [DataContract]
    public class TestContainerConfiguration : ICloneable
    {
        [DataMember(IsRequired = true)]
        public bool Active { get; set; }

        [DataMember(IsRequired = true)]
        public string ContainerName { get; set; }

        [DataMember(IsRequired = true)]
        public String ContainerType { get; set; }

        [DataMember(IsRequired = false)]
        public int? TestingDeltaMinutes { get; set; }

        [DataMember(IsRequired = false)]
        private Dictionary<string, string> containerParams;

        /// <summary>
        /// Data-contract deserialization runs no field initializers, so the getter substitutes an
        /// empty dictionary when none arrived.
        /// </summary>
        public Dictionary<string, string> ContainerParams
        {
            get
            {
                if (containerParams == null)
                    containerParams = new Dictionary<string, string>();
                return containerParams;
            }
            set
            {
                containerParams = value;
            }
        }

        [DataMember(IsRequired = true)]
        private List<string> tests;

        /// <summary>
        /// Same lazy creation as ContainerParams; callers can append tests without a null check.
        /// </summary>
        public List<string> Tests
        {
            get
            {
                if (tests == null)
                    tests = new List<string>();
                return tests;
            }
            set
            {
                tests = value;
            }
        }

        [DataMember(IsRequired = false)]
        public bool StopTestsOnFirstError { get; set; }

        [DataMember(IsRequired = false)]
        public List<string> TestTrackingConfiguration { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the parameter dictionary and both lists
        /// with the original.
        /// </summary>
        public object Clone() { return this.MemberwiseClone(); }
    }
}
