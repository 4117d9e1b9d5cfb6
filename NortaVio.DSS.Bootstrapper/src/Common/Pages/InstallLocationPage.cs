/*
 * Lets the user pick the install folder. The box starts from a resource default, is overwritten
 * from the INSTALLLOCATION engine variable on load, and can be filled from a folder dialog. The
 * install button stays enabled only while the box is non-empty, and the navigation handlers are
 * empty virtual hooks.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Windows;
using System.Windows.Controls;
using NortaVio.DSS.Bootstrapper.Common.Pages;
using NortaVio.DSS.Bootstrapper.Common;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
    /// <summary>
    /// Исходный код вью и инициализации страницы выбора папки установки
    /// </summary>
    public partial class InstallLocationPage
    {
        public InstallLocationPage()
        {
            InitializeComponent();
            // Setting Text after InitializeComponent raises TextChanged, so the install button
            // state matches the default path from the start.
            this.InstallDirTxtBox.Text = Properties.Resources.DefaultInstallDir;
        }

        protected virtual void Page_Loaded(object sender, RoutedEventArgs e)
        {
            MainView mainView = this.Parent as MainView;

            // Runs on every load, so a non-empty engine value replaces whatever the box holds,
            // including a path typed before going back.
            if (!String.IsNullOrEmpty(mainView.PHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"]))
            {
                this.InstallDirTxtBox.Text = mainView.PHandler.Bootstrapper.Engine.StringVariables["INSTALLLOCATION"];
            }
        }

        private void InstallDirTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace counts as text here, so a path of only spaces still enables the button.
            this.FirstInstallButton.IsEnabled = !String.IsNullOrEmpty(InstallDirTxtBox.Text); ;
        }

        private void OpenFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbDialog.ShowNewFolderButton = true;
                fbDialog.RootFolder = Environment.SpecialFolder.MyComputer;

                // On cancel the box keeps its previous text.
                if (fbDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.InstallDirTxtBox.Text = fbDialog.SelectedPath;
                }
            }
        }

        protected virtual void BackButton_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void FirstInstallButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
