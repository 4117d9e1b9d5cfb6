/*
 * Shows installation progress. On load it makes the parent's InstHandler the binding source,
 * subscribes to the engine's ApplyComplete and starts the install with BeginInstall. When apply
 * completes, OnApplyComplete picks the next page from the status, the handler's State and the
 * action, and switches content through the Dispatcher. CancelButton only sets State to Canceled,
 * which OnApplyComplete reads later.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Interop;
using System.Windows.Threading;
using InstallMode = NortaVio.DSS.Bootstrapper.Actions;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
  /// <summary>
  /// Страница прогресса установки.
  /// </summary>
  public partial class ProgresPage : Page, INotifyPropertyChanged
  {

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Создание экземпляра <see cref="ProgresPage"/>.
    /// </summary>
    public ProgresPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Вызывает событие, возникающее при изменении значения свойства.
    /// </summary>
    /// <param name="name">Имя собственности.</param>
    protected void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
      var mainWnd = (MainView)Parent;
      mainWnd.InstHandler.ProgressModel.pHWnd = new WindowInteropHelper(mainWnd).Handle;
      // Cancelling is offered only for an Install action.
      if (mainWnd.InstHandler.BootstrapperAction != InstallMode.Install)
      {
        CancelButton.Visibility = Visibility.Hidden;
        CancelButton.IsEnabled = false;
      }

      DataContext = mainWnd.InstHandler;

      // Subscribed before BeginInstall, so the completion of this run is not missed.
      mainWnd.InstHandler.Bootstrapper.ApplyComplete += OnApplyComplete;

      // Стартуем установку.
      mainWnd.InstHandler.BeginInstall();
    }

    private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
    {
      var mainWnd = Parent as MainView;

      // A non-zero status counts as a failed apply and goes straight to the next page with
      // errorOccured set to true.
      if (e.Status != 0)
      {
        mainWnd.InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, $"UI INFO: OnApplyComplete: Status {e.Status}. Go to Finish Page");
        // ApplyComplete can arrive off the UI thread, so page content is switched through the
        // Dispatcher.
        Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
        {
          ((MainView)Parent).Content = GetNextPage(true);
        }));
      }
      else if (((MainView)Parent).InstHandler.State == InstallHandler.InstallationState.Canceled)
      {
        mainWnd.InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "UI INFO: OnApplyComplete: Detect cancel state: return");
        // After a cancel, the result is set to Cancel and this handler changes no page.
        e.Result = Result.Cancel;
      }
      else
      {
        // Both a required and an already initiated restart flag the handler for a reboot before
        // the next page is chosen.
        if (e.Restart == ApplyRestart.RestartRequired ||
            e.Restart == ApplyRestart.RestartInitiated)
        {
          ((MainView)Parent).InstHandler.IsRebootRequired = true;
        }

        mainWnd.InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("UI INFO: OnApplyComplete: Action {0}. State {1}", mainWnd.InstHandler.BootstrapperAction, mainWnd.InstHandler.State));

        // Only a successful upgrade passes false to GetNextPage; every other completion that
        // reaches this branch passes true.
        if (mainWnd.InstHandler.BootstrapperAction == InstallMode.Upgrade &&
           (mainWnd.InstHandler.State == InstallHandler.InstallationState.UpgradeSucceeded))
        {
          mainWnd.InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, "UI INFO: OnApplyComplete:Upgrade succeded. Go to upgrade instance Page");
          Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
          {
            mainWnd.Content = GetNextPage(false);
          }));
        }
        else
        {
          string message = $"UI info: Page {GetType()} go next to FinishPage";
          ((MainView)Parent).InstHandler.Bootstrapper.Engine.Log(LogLevel.Standard, message);

          Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
          {
            mainWnd.Content = GetNextPage(true);
          }));
        }
      }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      ((MainView)Parent).InstHandler.State = InstallHandler.InstallationState.Canceled;
    }

    /// <summary>
    /// Метод для получения экземпляра страницы.
    /// </summary>
    /// <param name="errorOccured">Флаг наличия ошибки.</param>
    /// <returns>Экземпляр следущей страницы.</returns>
    protected virtual Page GetNextPage(bool errorOccured)
    {
      // The base page ignores the flag and always returns a FinishPage; derived pages can override
      // this to choose by it.
      return new FinishPage();
    }
  }
}
