/*
 * Declares building a channel factory from settings and credentials, then getting sign and
 * verification service channels, and closing the channel.
 */
using NortaVio.DSS.Common.Service;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    public interface IDssChannelFactory
    {
        void CreateChannelFactory(Dictionary<string, string> settings, string userName, string password);

        ISignService GetChannel();

        IVerificationService GetSvsChannel();

        void CloseChannel();
    }
}
