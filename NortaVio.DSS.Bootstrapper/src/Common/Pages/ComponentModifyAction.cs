/*
 * Three modify choices for a component, each with its own power-of-two value.
 */
namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
  public enum ComponentModifyAction
  {
    INSTALL = 2,
    UNINSTALL = 4,
    DONOTMODIFY = 8
  }
}
