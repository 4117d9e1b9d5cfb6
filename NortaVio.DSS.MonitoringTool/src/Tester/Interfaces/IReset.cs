/*
 * Declares one parameterless Reset method, which ITest inherits with IDisposable.
 */
namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    public interface IReset
    {
        void Reset();
    }
}
