/*
 * Each state is its own bit, so states can be OR-combined; no member is zero, so
 * default(TestState) is unnamed.
 */
using System;

namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    [Flags]
    public enum TestState
    {
        NotInitialized = 1,
        Initialized = 2,
        Running = 4,
        Finished = 8,
        Failed = 16,
        Interrupted = 32
    }
}
