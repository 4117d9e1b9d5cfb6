using NortaVio.DSS.Common.Plugins;

namespace NortaVio.DSS.Common.AnalyticsService.Reports
{
    /// <summary>
    /// Плагин создания отчётности (загружается как плагин конвертации).
    /// </summary>
    public interface IReportPlugin : IDSSDocumentConverter
    {
        ReportPluginDescription GetDescription();

        string GetHtmlBody();
    }
}
