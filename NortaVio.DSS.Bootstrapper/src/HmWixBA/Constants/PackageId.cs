/*
 * Holds the bundle's package identifiers and a table from each identifier to its display name.
 * HmPrepareHandler compares detected package ids with hmPackageId, so a different value here stops
 * HealthMonitor from ever being detected.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Constants
{
  internal static class PackageId
  {
    internal const string hmPackageId                    = "dss.healthmonitor_msi";
    internal const string net451PackageId                = "Netfx451Full";
    internal const string ps30PackageId                  = "powershell3_0msu";

    public static Dictionary<string, string> PackageDisplayNameDictionary = new Dictionary<string, string>
    {
      {hmPackageId,                   "Центр Мониторинга"},
      {net451PackageId,               "Microsoft .NET Framework 4.5.1"},
      { ps30PackageId,                "Microsoft PowerShell 3.0"}
    };
  }
}
