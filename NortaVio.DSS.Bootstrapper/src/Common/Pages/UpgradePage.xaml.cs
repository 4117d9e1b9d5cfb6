using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
    /// <summary>
    /// Страница обновления: список пакетов с версиями и действиями над ними.
    /// </summary>
    public partial class UpgradePage : Page
    {
        /// <summary>
        /// true, если хотя бы один пакет будет изменен.
        /// </summary>
        protected bool isUpgradeEnabled;

        protected ObservableCollection<UpgradeComponentInfo> upgradeComponentCollection = new ObservableCollection<UpgradeComponentInfo>();

        public UpgradePage()
        {
            InitializeComponent();
            DataContext = this;
        }

        public ObservableCollection<UpgradeComponentInfo> UpgradeComponentCollection
        {
            get { return upgradeComponentCollection; }
        }

        protected virtual void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Оставляет одну кнопку "Готово": обновлять нечего.
        /// </summary>
        protected void SwitchFinishButton()
        {
            ContinueButton.Text = Properties.Resources.BTNTXT_FINISH;
            ContinueButton.Image = null;
        }
    }

    /// <summary>
    /// Строка списка обновляемых пакетов.
    /// </summary>
    public class UpgradeComponentInfo
    {
        public string ComponentName { get; set; }
        public string VersionName { get; set; }
        public string ActionName { get; set; }
    }
}
