/*
 * Holds the outcome of one test run: a pass flag plus optional detail text, turned into one line
 * by GetString.
 */
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using NortaVio.DSS.MonitoringTool.Properties;

namespace NortaVio.DSS.MonitoringTool.Tester.Results
{
    public class TestResult : IReset
    {
        public bool Completed;

        public void Reset()
        {
            Completed = false;
            Output = string.Empty;
        }

        /// <summary>
        /// Gives the resource success or failure text, with ": " and Output added when Output is
        /// not empty.
        /// </summary>
        public virtual string GetString()
        {
            string result;
            if (Completed)
            {
                result = Resources.TestSuccess;
            }
            else
            {
                result = Resources.TestFail;
            }
            if (Output != string.Empty)
            {
                result += ": " + Output;
            }
            return result;
        }

        public string Output = string.Empty;
    }
}
