/*
 * Stores the configurations of several site/application instances as child elements of one XML
 * file, keyed by "SiteId/ApplicationName", with a root Default attribute naming one key. An Init
 * overload or the public setters select the instance. The load, save, make-default and delete
 * calls then use SiteId and ApplicationName to find its element. Each operation reloads the file,
 * and each write saves the whole document again, so nothing is cached between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Поставщик конфигурации нескольких экземпляров (сайт и приложение) в одном XML-файле:
    /// &lt;Instances Default="сайт/приложение"&gt;&lt;Instance SiteId ApplicationName DisplayName Version LastModifiedDate&gt;данные&lt;/Instance&gt;...&lt;/Instances&gt;.
    /// </summary>
    public class MultiInstanceFileConfigurationProvider : IConfigurationProvider
    {
        private readonly string fileName;

        public MultiInstanceFileConfigurationProvider(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Отображаемое имя экземпляра.
        /// </summary>
        public string DisplayName { get; private set; }

        public string SiteId { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Выбирает экземпляр по сайту и приложению; новому экземпляру даётся имя "сайт/приложение".
        /// </summary>
        public void Init(string siteId, string applicationName)
        {
            SiteId = siteId;
            ApplicationName = applicationName;
            XElement instance = FindInstance(Load());
            // When the instance is not in the file yet, the display name defaults to the key; for
            // example, site "1" and application "dss" give "1/dss". SaveConfiguration later writes
            // this name.
            DisplayName = instance != null ? (string)instance.Attribute("DisplayName") : siteId + "/" + applicationName;
        }

        /// <summary>
        /// Выбирает экземпляр по отображаемому имени; пустое имя - экземпляр по умолчанию.
        /// </summary>
        public void Init(string displayName)
        {
            XElement root = Load();
            // An empty name picks the instance whose key equals the root Default attribute;
            // otherwise the first instance whose DisplayName matches, ignoring case, is used. A
            // file without Default never matches here, because keys are never null.
            XElement instance = string.IsNullOrEmpty(displayName)
                ? root.Elements("Instance").FirstOrDefault(i => Key(i) == (string)root.Attribute("Default"))
                : root.Elements("Instance").FirstOrDefault(i => string.Equals((string)i.Attribute("DisplayName"), displayName, StringComparison.OrdinalIgnoreCase));
            if (instance == null)
            {
                throw new ConfigurationManagerException(string.Format("Не удалось найти экземпляр по имени. Отображаемое имя: {0}", displayName), "Ошибка чтения конфигурации");
            }

            SiteId = (string)instance.Attribute("SiteId");
            ApplicationName = (string)instance.Attribute("ApplicationName");
            DisplayName = (string)instance.Attribute("DisplayName");
        }

        public InstanceConfiguration LoadConfiguration()
        {
            XElement instance = FindInstance(Load());
            if (instance == null)
            {
                return new InstanceConfiguration();
            }

            // Only the first child element is returned as the data. A missing Version attribute
            // becomes 0, and a non-integer Version throws FormatException.
            return new InstanceConfiguration(instance.Elements().FirstOrDefault()?.ToString(), (string)instance.Attribute("LastModifiedDate"), (int?)instance.Attribute("Version") ?? 0);
        }

        public void SaveConfiguration(InstanceConfiguration configuration)
        {
            XElement root = Load();
            // The instance is removed and re-added rather than edited, which moves it to the end
            // of the list.
            FindInstance(root)?.Remove();
            var instance = new XElement("Instance",
                new XAttribute("SiteId", SiteId ?? string.Empty),
                new XAttribute("ApplicationName", ApplicationName ?? string.Empty),
                new XAttribute("DisplayName", DisplayName ?? string.Empty),
                new XAttribute("Version", configuration.ConfigurationVersion),
                new XAttribute("LastModifiedDate", configuration.LastModifiedDate ?? string.Empty));
            // Non-empty data must be a single well-formed XML element, or XElement.Parse throws
            // before the file is written.
            if (!string.IsNullOrEmpty(configuration.CurrentData))
            {
                instance.Add(XElement.Parse(configuration.CurrentData));
            }

            root.Add(instance);
            // The first instance saved into a file without a Default attribute becomes the
            // default.
            if (root.Attribute("Default") == null)
            {
                root.SetAttributeValue("Default", Key(instance));
            }

            Save(root);
        }

        /// <summary>
        /// Делает экземпляр экземпляром по умолчанию.
        /// </summary>
        public void MakeDefault()
        {
            XElement root = Load();
            // The key is set without checking that such an instance exists in the file.
            root.SetAttributeValue("Default", SiteId + "/" + ApplicationName);
            Save(root);
        }

        /// <summary>
        /// Удаляет настройки экземпляра из файла.
        /// </summary>
        public void DeleteInstance()
        {
            XElement root = Load();
            FindInstance(root)?.Remove();
            if ((string)root.Attribute("Default") == SiteId + "/" + ApplicationName)
            {
                // Setting null removes the attribute, so the next SaveConfiguration makes the
                // instance it saves the default.
                root.SetAttributeValue("Default", null);
            }

            Save(root);
        }

        private static string Key(XElement instance)
        {
            return (string)instance.Attribute("SiteId") + "/" + (string)instance.Attribute("ApplicationName");
        }

        private XElement FindInstance(XElement root)
        {
            return root.Elements("Instance").FirstOrDefault(i => Key(i) == SiteId + "/" + ApplicationName);
        }

        private XElement Load()
        {
            // A missing file reads as an empty Instances root; the file is created only when
            // something is written.
            return File.Exists(fileName) ? XDocument.Load(fileName).Root : new XElement("Instances");
        }

        private void Save(XElement root)
        {
            // The directory is created first because XDocument.Save does not create missing
            // folders.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            new XDocument(root).Save(fileName);
        }
    }
}
