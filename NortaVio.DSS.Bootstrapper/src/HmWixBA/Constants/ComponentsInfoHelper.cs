/*
 * Maps component flags to display names. Only HealthMonitor has an entry, so the indexer throws
 * KeyNotFoundException for any other flag.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Bootstrapper.HmWixBA.Constants
{
  public class ComponentsInfoHelper
  {

    public static Dictionary<Components, string> PackageFlagToNameDictionary = new Dictionary<Components, string>
    {
      {Components.HealthMonitor,       "Центр Мониторинга"}
    };
  }
}
