/*
 * Logging contract for verify plugins at info, warning and error levels, each tagged by plugin
 * name.
 */
using System;

namespace NortaVio.DSS.Common.Plugins
{
    public interface IVerifyPluginLogger
    {
        void Info(string pluginName, string message);
        void Error(string pluginName, string message, Exception ex);
        void Warning(string pluginName, string message);
    }
}
