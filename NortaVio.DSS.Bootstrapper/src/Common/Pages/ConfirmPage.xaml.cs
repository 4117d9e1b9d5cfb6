/*
 * Fills the confirmation page for the current bootstrapper action. On load it reads
 * InstHandler.BootstrapperAction from the hosting MainView and sets the caption and continue
 * button for install or modify. It then calls virtual hooks, which a derived page uses to fill the
 * component and parameter collections bound to its grids. Any other action shows a warning and
 * disables both navigation buttons. GetActionNameOnModify and SetParameters are helpers those
 * hooks can use.
 */
using System;
using NortaVio.DSS.Bootstrapper.Common;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
    /// <summary>
    /// Базовый код вью страницы подтверждения 
    /// </summary>
    public partial class ConfirmPageBase
    {
        /// <summary>
        /// Коллекция компонент с информацией о действиях над ними
        /// </summary>
        public ObservableCollection<ComponentInfo> ComponentActionCollection
        {
            get { return componentActionCollection; }
            set { componentActionCollection = value; }
        }
        /// <summary>
        /// Коллекция параметров
        /// </summary>
        public ObservableCollection<ParameterInfo> ParametersCollection
        {
            get { return parametersCollection; }
            set { parametersCollection = value; }
        }

        /// <summary>
        /// Both collections are ObservableCollection, so rows the hooks add show up in the bound
        /// grids without a refresh.
        /// </summary>
        protected ObservableCollection<ComponentInfo> componentActionCollection = new ObservableCollection<ComponentInfo>();
        private ObservableCollection<ParameterInfo> parametersCollection = new ObservableCollection<ParameterInfo>();

        /// <summary>
        /// Возможные действия над компонентами в источнике данных
        /// </summary>
        protected Dictionary<ComponentModifyAction, string> actionNameDict
            = new Dictionary<ComponentModifyAction, string>()
            {
                { ComponentModifyAction.INSTALL, "Установить" },
                { ComponentModifyAction.UNINSTALL, "Удалить" },
                {ComponentModifyAction.DONOTMODIFY, "Не изменять"},
            };
        /// <summary>
        /// Starts false and is read in Page_Loaded after SetInfoOnModify, so a value set by that
        /// hook decides whether the continue button reads finish.
        /// </summary>
        protected bool isModifyEnabled;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConfirmPageBase()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this page, which exposes the two collections.
            this.DataContext = this;
        }

        protected virtual void ContinueButton_Click(Object sender, RoutedEventArgs e)
        {
        }

        protected virtual void BackButton_Click(Object sender, RoutedEventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-enabled on every load because the default branch below disables it.
            this.ContinueButton.IsEnabled = true;
            // The page must be the direct Content of a MainView; otherwise parentView is null and
            // the switch throws NullReferenceException.
            MainView parentView = this.Parent as MainView;

            switch (parentView.InstHandler.BootstrapperAction)
            {
                //действия по установке компонентов
                case Actions.INSTALL:
                    ComponentInfoTxtBlock.Text = Properties.Resources.ConfirmInstallComponentsCaptionText;

                    SetInfoOnInstall();

                    ContinueButton.Text = Common.Properties.Resources.BTNTXT_INSTALL;
                    ContinueButton.Image = Properties.Resources.box_software_16;
                    break;
                //действия по модификации компонентов
                case Actions.UPGRADE:
                    ComponentInfoTxtBlock.Text = Properties.Resources.ConfirmModifyComponentsCaptionText;

                    SetInfoOnModify();

                    // Order matters here. The modify text is set first, and the finish text below
                    // overwrites it when isModifyEnabled is false. So with modify disabled the
                    // button reads finish even when uninstall is required.
                    if (IsUninstallRequired())
                    {
                        ContinueButton.Text = Common.Properties.Resources.BTNTXT_MODIFY;
                        ContinueButton.Image = Properties.Resources.box_software_16;
                    }

                    if (isModifyEnabled == false)
                    {
                        ContinueButton.Text = Common.Properties.Resources.BTNTXT_FINISH;
                    }

                    break;


                // Any other action, such as the uninstall, change or apply values FinishPage
                // handles, is not handled by this page.
                default:
                    MessageBox.Show(String.Format(Properties.Resources.ERRMSG_INVALID_INSTALLER_ACTION, parentView.InstHandler.BootstrapperAction),
                        "Установщик",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning);

                    this.ContinueButton.IsEnabled = false;
                    this.BackButton.IsEnabled = false;

                    break;
            }
        }

        protected virtual bool IsUninstallRequired()
        {
            // The base returns false, so without an override the modify text and image are never
            // applied.
            return false;
        }

        protected virtual void SetInfoOnInstall()
        {
        }

        protected virtual void SetInfoOnModify()
        {
        }

        /// <summary>
        /// Maps current and wanted state to an action, and only a mismatch yields a change.
        /// Installed but not wanted gives UNINSTALL, and not installed but wanted gives INSTALL.
        /// Both matching cases give DONOTMODIFY. actionNameDict holds the display text for each
        /// result.
        /// </summary>
        protected ComponentModifyAction GetActionNameOnModify(bool isInstalled, bool shouldBeInstalled)
        {
            if (isInstalled == true)
            {
                if (shouldBeInstalled == true)
                {
                    return ComponentModifyAction.DONOTMODIFY;
                }
                else
                {
                    return ComponentModifyAction.UNINSTALL;
                }
            }
            else
            {
                if (shouldBeInstalled == true)
                {
                    return ComponentModifyAction.INSTALL;
                }
                else
                {
                    return ComponentModifyAction.DONOTMODIFY;
                }
            }
        }

        protected void SetParameters()
        {
            // Needs the same direct MainView parent as Page_Loaded. Each call appends one
            // directory row taken from the INSTALLLOCATION engine variable; the collection is not
            // cleared, so calling it twice gives two rows.
            PrepareHandler prepareHandler = (this.Parent as MainView).PHandler;

            AddParameterRow(
                "Директория",
                prepareHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"]);
        }

        private void AddParameterRow(string Name, string Value)
        {
            this.parametersCollection.Add(
                new ParameterInfo()
                {
                    ParamaterName = Name,
                    ParamaterValue = Value
                });
        }
    }

    /// <summary>
    /// Информация о компоненте
    /// Используется в качестве источника данных DataGrid
    /// В текущем исполнении отображается название компонента и то, какое будет произведено с ним действие
    /// </summary>
    public class ComponentInfo
    {
        /// <summary>
        /// One row of the component grid; both values are free display text.
        /// </summary>
        public string ComponentName { get; set; }
        public string ActionName { get; set; }
    }

    /// <summary>
    /// Информация о параметре в виде подзаголовка
    /// Используется в качестве источника данных DataGrid
    /// </summary>
    public class ParameterInfo
    {
        /// <summary>
        /// Имя параметра
        /// </summary>
        public string ParamaterName { get; set; }
        /// <summary>
        /// Значение параметра
        /// </summary>
        public string ParamaterValue { get; set; }
    }
}
