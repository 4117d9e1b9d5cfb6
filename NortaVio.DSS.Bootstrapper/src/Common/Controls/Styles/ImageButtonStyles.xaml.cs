/*
 * Code-behind whose constructor loads the button styles declared in the matching XAML through
 * InitializeComponent.
 */
namespace NortaVio.DSS.Bootstrapper.Common.Controls.Styles
{
    /// <summary>
    /// Стили кнопок установщика.
    /// </summary>
    public partial class ImageButtonStyles
    {
        public ImageButtonStyles()
        {
            InitializeComponent();
        }
    }
}
