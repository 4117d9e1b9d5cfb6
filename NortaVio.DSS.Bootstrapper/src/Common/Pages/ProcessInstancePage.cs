/*
 * Runs a list of predefined actions on a wizard page hosted in MainView. ContinueButton_Click
 * either navigates on, or runs each item's Process on a BackgroundWorker. When the worker
 * completes, SwitchButtonToForward records the overall outcome on the parent's InstHandler and
 * turns the button into a forward button. ShouldProcessItems decides which of the two a click does
 * by looking for items whose Result is still null, and it refreshes IsSucceeded. The first click
 * therefore processes and the next one navigates, to pages that only derived classes supply.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using NortaVio.DSS.Bootstrapper.Common.Controls;
using NortaVio.DSS.Bootstrapper.Common.Controls.Styles;
using NortaVio.DSS.Bootstrapper.Common.Properties;


namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
  /// <summary>
  /// Страница обработки заранее заданных действий. 
  /// </summary>
  public partial class ProcessInstancePage : Page, INotifyPropertyChanged
  {
    /// <summary>
    /// Backing store for ProcessInstancesList; Page_Loaded reads its Count directly, so it must
    /// hold a collection by the time the page loads.
    /// </summary>
    protected ObservableCollection<ProcessInstanceViewItem> results;

    /// <summary>
    /// Список заранее заданных действий для обработки. 
    /// </summary>
    public ObservableCollection<ProcessInstanceViewItem> ProcessInstancesList
    {
      get { return results; }
      private set
      {
        results = value;
        NotifyPropertyChanged("ProcessInstancesList");
      }
    }

    /// <summary>
    /// Завершились ли все действия.
    /// </summary>
    public bool IsSucceeded
    {
      get { return isSucceeded; }
      set
      {
        isSucceeded = value;
        NotifyPropertyChanged("IsSucceeded");
      }
    }

    protected bool isSucceeded = true;

    /// <summary>
    /// Создает экземпляр <see cref="ProcessInstancePage"/>.
    /// </summary>
    public ProcessInstancePage()
    {
      InitializeComponent();
      // Binding to itself lets the XAML bind to ProcessInstancesList and IsSucceeded, whose
      // setters raise PropertyChanged.
      DataContext = this;
    }

    /// <summary>
    /// Событие, возникающее при изменении значения свойства.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    protected virtual void Page_Loaded(object sender, RoutedEventArgs e)
    {
      // When no item has a null Result there is nothing to run, so the button becomes a forward
      // button at once and the outcome is stored on the handler.
      if (!ShouldProcessItems())
      {
        SwitchButtonToForward();
      }

      if (results.Count == 0)
      {
        ProcessInstanceView.Visibility = Visibility.Hidden;
        NoInstanceToProcessTxtBlock.Visibility = Visibility.Visible;
      }
    }

    private void ContinueButton_Click(object sender, RoutedEventArgs e)
    {
      BackButton.IsEnabled = false;
      // A click after processing lands here, because every item then has a Result.
      if (!ShouldProcessItems())
      {
        ((MainView)Parent).Content = GetNextPage();
      }
      else
      {
        MainView mainWunPhw = (MainView)Parent;
        // Marks the actions as running until SwitchButtonToForward sets the flag back to true.
        mainWunPhw.InstHandler.сustomActionsFinished = false;
        mainWunPhw.Cursor = System.Windows.Input.Cursors.Wait;

        RemoveButton.IsEnabled = false;

        BackgroundWorker bw = new BackgroundWorker()
        {
          WorkerReportsProgress = false
        };

        bw.DoWork += ProcessItemsCallback;
        bw.RunWorkerCompleted += ProcessCompletedCallback;
        // ProcessItemsCallback runs on a pool thread, and RunWorkerCompleted comes back on the UI
        // thread's synchronization context, where ProcessCompletedCallback touches controls.
        bw.RunWorkerAsync();
      }
    }

    protected virtual void BackButton_Click(object sender, RoutedEventArgs e)
    {
      ((MainView)Parent).Content = GetPreviousPage();
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      MessageBox.Show((sender as Hyperlink).DataContext as string,
        "Информация об ошибке",
        MessageBoxButton.OK,
        MessageBoxImage.Error);
    }

    private void AdditionalInfoHyperLink_Click(object sender, RoutedEventArgs e)
    {
      MessageBox.Show((sender as Hyperlink).DataContext as string,
      "Сведения о выполнении операции",
      MessageBoxButton.OK,
      MessageBoxImage.Information);
    }

    private void ProcessCompletedCallback(object sender, EventArgs e)
    {
      ((MainView)Parent).Cursor = System.Windows.Input.Cursors.Arrow;
      var completedArgs = e as RunWorkerCompletedEventArgs;
      // An exception from an item's Process ends the loop early and arrives here as Error, leaving
      // the remaining items with a null Result; setting customActionsResult to false first keeps
      // SwitchButtonToForward from turning it into true.
      if (completedArgs != null && completedArgs.Error != null)
      {
        var instHandler = ((MainView)Parent).InstHandler;
        instHandler.Bootstrapper.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("UI Event fail: {0}", completedArgs.Error));
        instHandler.customActionsResult = false;
        IsSucceeded = false;
      }
      SwitchButtonToForward();
    }

    private void ProcessItemsCallback(object sender, DoWorkEventArgs e)
    {
      var bootstrapper = ((MainView)Parent).InstHandler.Bootstrapper;

      // Items run one at a time in list order; a failed item is only logged and the loop goes on.
      foreach (var item in ProcessInstancesList)
      {
        item.Process();

        // Result is nullable: true logs success with AdditionalInfoMessage, while false or a
        // still-null Result is logged as a failure with ErrorMessage.
        if ((item.Result == true))
        {
          bootstrapper.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("UI Event success: {0}. {1}", item.Description, item.AdditionalInfoMessage));
        }
        else
        {
          bootstrapper.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Standard, string.Format("UI Event fail: {0}\r\n{1}", item.Description, item.ErrorMessage));
        }
      }
    }

    private void SwitchButtonToForward()
    {
      var parentW = (MainView)Parent;
      parentW.InstHandler.сustomActionsFinished = true;

      foreach (var item in ProcessInstancesList)
      {
        // One false Result makes the overall result false; a null Result does not count as a
        // failure.
        if (item.Result != null && item.Result == false)
        {
          parentW.InstHandler.customActionsResult = false;
          break;
        }
      }

      // Only a still-unset result becomes true, so a false set here or by ProcessCompletedCallback
      // is kept.
      if (parentW.InstHandler.customActionsResult == null)
      {
        parentW.InstHandler.customActionsResult = true;
      }

      RemoveButton.IsEnabled = true;
      RemoveButton.Text = Properties.Resources.BTNTXT_FORWARD;
      RemoveButton.IsRighthandImage = true;
      RemoveButton.Image = Properties.Resources.navigate_right_16;
    }

    private bool ShouldProcessItems()
    {
      bool retVal = false;
      bool error = false;

      // Example: Results [true, false, null] give error = true and retVal = true, so IsSucceeded
      // becomes false and a click processes; with [null, false] the loop stops at the first item,
      // so error stays false and IsSucceeded becomes true.
      foreach (var item in ProcessInstancesList)
      {
        if (item.Result == null)
        {
          retVal = true;
          break;
        }
        else if (item.Result == false)
        {
          error = true;
        }
      }
      IsSucceeded = !error;

      return retVal;
    }

    /// <summary>
    /// Получает следующую страницу.
    /// </summary>
    /// <returns>Следующая страница.</returns>
    protected virtual Page GetNextPage()
    {
      // The base page has no successor, so forward navigation throws until a derived page
      // overrides this.
      throw new NotImplementedException("Обработка экземпляров: выбор след. страницы не реализован.");
    }

    /// <summary>
    /// Получает предыдущую страницу.
    /// </summary>
    /// <returns>Предыдущая страница.</returns>
    protected virtual Page GetPreviousPage()
    {
      throw new NotImplementedException("Обработка экземпляров: выбор пред. страницы не реализован.");
    }
  }
}
