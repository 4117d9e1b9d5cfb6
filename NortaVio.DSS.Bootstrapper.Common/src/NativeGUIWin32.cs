/*
 * Converts a System.Drawing.Bitmap into a WPF BitmapSource through a temporary GDI bitmap handle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Преобразование картинок GDI+ для WPF.
    /// </summary>
    public static class NativeGUIWin32
    {
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI object that this method owns and must free.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Freed in finally, so the handle is released even when the conversion throws.
                DeleteObject(hBitmap);
            }
        }
    }
}
