/*
 * Stores an InstanceConfiguration in one XML file, wrapping its data element in a root that
 * carries the version and last-modified date. LoadConfiguration reads back what SaveConfiguration
 * writes, and also accepts a missing file or a file whose root is not that wrapper.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Поставщик конфигурации, хранящейся в XML-файле:
    /// &lt;InstanceConfiguration Version="..." LastModifiedDate="..."&gt;данные&lt;/InstanceConfiguration&gt;.
    /// </summary>
    public class FileConfigurationProvider : IConfigurationProvider
    {
        private const string RootName = "InstanceConfiguration";
        private const string VersionName = "Version";
        private const string DateName = "LastModifiedDate";

        private readonly string fileName;

        /// <summary>
        /// Создаёт поставщика для указанного файла.
        /// </summary>
        public FileConfigurationProvider(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Читает файл; если файла нет, возвращает новую конфигурацию.
        /// </summary>
        public InstanceConfiguration LoadConfiguration()
        {
            if (!File.Exists(fileName))
            {
                return new InstanceConfiguration();
            }

            XElement root = XDocument.Load(fileName).Root;
            if (root == null || root.Name.LocalName != RootName)
            {
                // Файл без обёртки: сами данные конфигурации без версии.
                return new InstanceConfiguration(root?.ToString(), null, 0);
            }

            // Only the first child element is taken as data; for a root holding <A/><B/>, the data
            // is <A/> and <B/> is dropped.
            XElement data = root.Elements().FirstOrDefault();
            // An absent Version reads as 0, but a Version that is not an integer makes the cast
            // throw.
            return new InstanceConfiguration(
                data?.ToString(),
                (string)root.Attribute(DateName),
                (int?)root.Attribute(VersionName) ?? 0);
        }

        /// <summary>
        /// Записывает конфигурацию в файл, заменяя прежнее содержимое.
        /// </summary>
        public void SaveConfiguration(InstanceConfiguration configuration)
        {
            // A null date is written as an empty attribute, so it loads back as an empty string
            // rather than null.
            var root = new XElement(RootName,
                new XAttribute(VersionName, configuration.ConfigurationVersion),
                new XAttribute(DateName, configuration.LastModifiedDate ?? string.Empty));
            if (!string.IsNullOrEmpty(configuration.CurrentData))
            {
                // CurrentData must parse as a single XML element, or Parse throws.
                root.Add(XElement.Parse(configuration.CurrentData));
            }

            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            // Creates any missing folders so that the first save to a new path succeeds.
            Directory.CreateDirectory(dir);
            new XDocument(root).Save(fileName);
        }
    }
}
