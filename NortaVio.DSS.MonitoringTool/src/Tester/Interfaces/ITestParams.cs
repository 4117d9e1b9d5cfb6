/*
 * Internal contract that returns the names of required parameters.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    interface ITestParams
    {
        List<string> GetRequiredParamNames();
    }
}
