/*
 * A WPF button whose content is a horizontal panel holding a text block and a 16×16 image.
 * Changing Text, Image or IsRighthandImage calls Update, which rebuilds the panel, so the three
 * properties are always shown together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NortaVio.DSS.Bootstrapper.Common.Controls.Styles;

namespace NortaVio.DSS.Bootstrapper.Common.Controls
{
    /// <summary>
    /// Кнопка с текстом и картинкой (ImageSource или System.Drawing.Bitmap) слева или справа от текста.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ImageButton), new PropertyMetadata(string.Empty, OnChanged));

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(object), typeof(ImageButton), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty IsRighthandImageProperty = DependencyProperty.Register(
            "IsRighthandImage", typeof(bool), typeof(ImageButton), new PropertyMetadata(false, OnChanged));

        private readonly StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly System.Windows.Controls.Image image = new System.Windows.Controls.Image { Width = 16, Height = 16, Margin = new Thickness(2, 0, 2, 0) };
        private readonly TextBlock text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };

        public ImageButton()
        {
            // The style is looked up in a new ImageButtonStyles dictionary created for each
            // button.
            Style = (Style)new ImageButtonStyles()["ImageButtonStyle"];
            Content = panel;
            // Called here because default property values raise no change callback.
            Update();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object Image
        {
            get { return GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool IsRighthandImage
        {
            get { return (bool)GetValue(IsRighthandImageProperty); }
            set { SetValue(IsRighthandImageProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageButton)d).Update();
        }

        private void Update()
        {
            text.Text = Text;
            var bitmap = Image as System.Drawing.Bitmap;
            // A Bitmap is converted again on every Update, including a change to Text alone; any
            // object that is neither a Bitmap nor an ImageSource gives no image.
            image.Source = bitmap != null ? NativeGUIWin32.ToBitmapSource(bitmap) : Image as ImageSource;
            // Collapsed rather than hidden, so a button without an image reserves no space for it
            // or its margins.
            image.Visibility = image.Source == null ? Visibility.Collapsed : Visibility.Visible;

            panel.Children.Clear();
            // Children are re-added in order: IsRighthandImage false gives image then text, true
            // gives text then image.
            panel.Children.Add(IsRighthandImage ? (UIElement)text : image);
            panel.Children.Add(IsRighthandImage ? (UIElement)image : text);
        }
    }
}
