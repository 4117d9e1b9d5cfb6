/*
 * Entry point run by the Burn engine: it builds the prepare and install handlers, either wires a
 * silent run or shows the main window, starts detection and pumps the dispatcher until shutdown.
 * The engine then quits with an exit code taken from the install handler's final State.
 */
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Приложение установщика, которое запускает движок Burn: создает обработчики и окно, начинает обнаружение.
    /// </summary>
    public abstract class WixBA : BootstrapperApplication
    {
        public PrepareHandler PHandler { get; private set; }
        public InstallHandler IHandler { get; private set; }
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Отображаемое имя пакета по его идентификатору.
        /// </summary>
        public virtual string MapPackageID(string packageId)
        {
            return packageId;
        }

        protected abstract PrepareHandler CreatePrepareHandler();

        protected abstract MainView CreateMainView();

        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            PHandler = CreatePrepareHandler();
            PHandler.ParseArguments(Command.GetCommandLineArgs());
            // Created after argument parsing and before the quiet handlers below, so its plan and
            // apply handlers run first and State is already set when shutdown is requested.
            IHandler = new InstallHandler(this, PHandler);

            if (PHandler.Quiet)
            {
                // Без окна: действие, выбранное при обнаружении, выполняется сразу.
                DetectComplete += (s, e) => Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    IHandler.BootstrapperAction = PHandler.Action;
                    IHandler.BeginInstall();
                }));
                // A failed plan never reaches apply, so the loop is ended here.
                PlanComplete += (s, e) => { if (e.Status != 0) Dispatcher.InvokeShutdown(); };
                ApplyComplete += (s, e) => Dispatcher.InvokeShutdown();
            }
            else
            {
                MainView view = CreateMainView();
                view.Closed += (s, e) => Dispatcher.InvokeShutdown();
                view.Show();
            }

            Engine.Detect();
            Dispatcher.Run();

            // 1603 is the Windows Installer fatal-error code; only Failed maps to it, so a user
            // cancel also ends with 0.
            Engine.Quit(IHandler.State == InstallHandler.InstallationState.Failed ? 1603 : 0);
        }
    }
}
