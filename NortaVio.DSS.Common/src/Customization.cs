namespace NortaVio.DSS.Common
{
    /// <summary>
    /// Style settings for building the site's resources.
    /// </summary>
    public static class Customization
    {
        /// <summary>
        /// Файлы со стилями, которые будут обработаны при компиляции ресурсов сайта
        /// </summary>
        public static readonly string[] CssFileNames =
        {
            "variables.scss"
        };
    }
}
