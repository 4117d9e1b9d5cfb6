/*
 * License page whose Continue button is enabled only while the accept box is checked, then hands
 * over to the page chosen by GetNextPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NortaVio.DSS.Bootstrapper.Common.Pages
{
    /// <summary>
    /// Страница лицензионного соглашения: дальше можно перейти только после согласия.
    /// </summary>
    public partial class LicensePage : Page
    {
        public LicensePage()
        {
            InitializeComponent();
        }

        private void AcceptCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; only true enables the button, so an indeterminate state keeps
            // it off.
            ContinueButton.IsEnabled = AcceptCheckBox.IsChecked == true;
        }

        /// <summary>
        /// Parent must be a MainView; its Content is replaced with the next page.
        /// </summary>
        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            ((MainView)Parent).Content = GetNextPage();
        }

        /// <summary>
        /// Получает следующую страницу.
        /// </summary>
        protected virtual Page GetNextPage()
        {
            throw new NotImplementedException("Лицензионное соглашение: выбор след. страницы не реализован.");
        }
    }
}
