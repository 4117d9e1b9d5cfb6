/*
 * Bit flags for installable components, where Nothing is zero and HealthMonitor is a single bit.
 */
namespace NortaVio.DSS.Bootstrapper.HmWixBA.Constants
{
  [System.Flags]
  public enum Components
  {
    Nothing         = 0x0000,

    HealthMonitor = 0x0010,
  }
}
