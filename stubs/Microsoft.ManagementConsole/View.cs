// Stand-in for Microsoft.ManagementConsole.View, FormView and IFormViewControl (MMC 3.0): the result pane
// of a scope node; a FormView hosts a WinForms control that implements IFormViewControl.
namespace Microsoft.ManagementConsole
{
    public class View
    {
        public ScopeNode ScopeNode { get; set; }
    }

    public partial class FormView : View
    {
    }

    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }
}
