/*
 * Sequential layout keeps the fields in declared order in memory: two ints, a 64-bit Time, then
 * srStatus.
 */
using System.Runtime.InteropServices;

namespace NortaVio.DSS.MonitoringTool.Tester.Structs
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PkiTestsCheckResult
    {
        public int HttpStatus;
        public int ErrorCode;
        public long Time;
        public int srStatus;
    }
}
