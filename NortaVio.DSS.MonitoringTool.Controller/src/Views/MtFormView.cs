using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using Microsoft.ManagementConsole;

namespace NortaVio.DSS.MonitoringTool.Controller.Views
{
    /// <summary>
    /// Представление формы, загружающее данные своего элемента управления.
    /// </summary>
    internal class MtFormView : FormView
    {
        private ILoadable сontrol;

        public MtFormView()
            : base()
        {
        }

        #region Overrides

        /// <summary>
        /// The base call creates the hosted control, so the cast and LoadData must come after it.
        /// </summary>
        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // cast to custom Control
            this.сontrol = (ILoadable)this.Control;
            // The control type of every view using this class must implement ILoadable, otherwise
            // the cast throws InvalidCastException.
            this.сontrol.LoadData();
        }
        #endregion
    }
}
