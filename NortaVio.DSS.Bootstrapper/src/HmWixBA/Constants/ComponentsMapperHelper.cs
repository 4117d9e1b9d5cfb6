/*
 * Maps component flags to DssApplicationType values, with Nothing mapped to Unknown. Combined flag
 * values have no key, so a lookup must pass either a single flag or Nothing.
 */
using NortaVio.DSS.Common.Utils.RegistryManagers;
using System.Collections.Generic;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Constants
{
  public class ComponentsMapperHelper
  {

    public static Dictionary<Components, DssApplicationType> ComponentToApplicationTypeDictionary = new Dictionary<Components, DssApplicationType>
    {
      {Components.HealthMonitor,       DssApplicationType.HealthMonitor},
      {Components.Nothing,             DssApplicationType.Unknown},
    };
  }
}
