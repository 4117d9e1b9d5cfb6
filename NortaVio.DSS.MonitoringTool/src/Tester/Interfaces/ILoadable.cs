/*
 * Declares one parameterless LoadData method that returns nothing.
 */
namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    public interface ILoadable
    {
        void LoadData();
    }
}
