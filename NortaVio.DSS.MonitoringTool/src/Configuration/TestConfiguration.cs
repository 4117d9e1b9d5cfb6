/*
 * Describes one configured test by name, type key and string parameters, for data-contract
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация теста.
    /// </summary>
    [DataContract]
    public class TestConfiguration : ICloneable
    {
        [DataMember(IsRequired = false)]
        private Dictionary<string, string> testParams;

        [DataMember(IsRequired = true)]
        public string TestName { get; set; }

        [DataMember(IsRequired = true)]
        public string TestType { get; set; }

        public Dictionary<string, string> TestParams
        {
            get
            {
                // A dictionary that was never deserialized, or was set to null, is replaced by an
                // empty one on the next read, so the getter never returns null.
                if (testParams == null)
                {
                    testParams = new Dictionary<string, string>();
                }

                return testParams;
            }

            set
            {
                testParams = value;
            }         
        }

        public object Clone()
        {
            // A shallow copy: unless testParams is still null, the clone shares the same
            // dictionary, so parameter changes show in both.
            return this.MemberwiseClone();
        }
    }
}
