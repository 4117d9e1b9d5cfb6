using System.Collections.Generic;
using NortaVio.DSS.Common.Utils.WIF;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Менеджер конфигурации, содержащий доверенных издателей.
    /// </summary>
    public interface IClaimsProviderTrustConfigurationProvider
    {
        List<DssClaimsProviderTrust> TrustedIssuers { get; }
    }
}
