using NortaVio.DSS.MonitoringTool.Migrator.ConfigurationOld;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.MonitoringTool.Configuration
{
    /// <summary>
    /// Конфигурация теста.
    /// </summary>
    [DataContract]
    public class TestInstanceConfiguration
    {
        [DataMember(IsRequired = true)]
        private string testType;

        [DataMember(IsRequired = false)]
        private Dictionary<string, string> testParams;

        /// <summary>
        /// Gets or sets название теста.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string TestName { get; set; }

        /// <summary>
        /// Gets or sets тип теста.
        /// </summary>
        public TestType TestType
        {
            // Saved as the display name and read back by GetTypeByName, so each display name must
            // resolve to the same type. Renaming one breaks saved tests.
            get { return TestType.GetTypeByName(testType); }
            set { this.testType = value.GetDisplayName(); }
        }

        /// <summary>
        /// Gets or sets параметры теста.
        /// </summary>
        public Dictionary<string, string> TestParams
        {
            get
            {
                // The field is optional in saved data and may arrive null. The getter then keeps
                // an empty dictionary so parameters can be added to it.
                if (this.testParams == null)
                {
                    this.testParams = new Dictionary<string, string>();
                }
                return this.testParams;
            }

            set { this.testParams = value; }
        }
    }
}
