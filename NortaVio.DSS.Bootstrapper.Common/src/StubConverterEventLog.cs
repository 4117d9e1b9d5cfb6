/*
 * Implements the converter plugin logger by silently ignoring every plugin load error.
 */
using System;
using NortaVio.DSS.Common.Utils.Logging;

namespace NortaVio.DSS.Bootstrapper.Common
{
    public class StubConverterEventLog : IConverterPluginLogger
    {
        public void PluginLoadError(string s, Exception e)
        {
        }
    }
}
