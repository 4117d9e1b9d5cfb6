/*
 * Read-only snapshot of a status: when it was created and an optional ErrorData, with NoErrors
 * true exactly when no error was passed.
 */
namespace NortaVio.DSS.MonitoringTool.Service
{
    using System;

    internal class TestResultsStatusCache
    {
        #region Ctor

        public TestResultsStatusCache(DateTime creationTime, ErrorData error = null)
        {
            this.CreationTime = creationTime;
            this.NoErrors = error == null;
            this.Error = error;
        }

        #endregion

        public DateTime CreationTime { get; private set; }
        public bool NoErrors { get; private set; }

        public ErrorData Error { get; private set; }
    }
}
