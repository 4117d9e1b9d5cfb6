using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Базовый менеджер версионированной конфигурации экземпляра службы.
    /// Данные хранятся поставщиком <see cref="IConfigurationProvider"/> в виде DataContract-XML.
    /// </summary>
    /// <typeparam name="T">Тип данных конфигурации.</typeparam>
    public abstract class InstanceConfigurationManager<T> : IInstanceConfigurationManager where T : IConfigurationObject, new()
    {
        /// <summary>
        /// Процедура обновления (чтения) данных конфигурации из <see cref="Configuration"/> в <see cref="ConfigurationData"/>.
        /// </summary>
        public delegate void UpdateDataDelegate();

        /// <summary>
        /// Признак, передаваемый в <see cref="IConfigurationObject.Validate"/>.
        /// </summary>
        private readonly bool validateExisting;

        /// <summary>
        /// Создаёт менеджер конфигурации.
        /// </summary>
        /// <param name="validateExisting">Признак, нужно ли выполнять проверку корректности параметров.</param>
        protected InstanceConfigurationManager(bool validateExisting)
        {
            this.validateExisting = validateExisting;
            Errors = new List<Exception>();
        }

        /// <summary>
        /// Текущая версия хранилища конфигурации.
        /// </summary>
        protected virtual int CurrentVersion
        {
            get { return 1; }
        }

        /// <summary>
        /// Конфигурация, прочитанная из хранилища.
        /// </summary>
        protected InstanceConfiguration Configuration { get; set; }

        /// <summary>
        /// Данные конфигурации.
        /// </summary>
        protected T ConfigurationData { get; set; }

        /// <summary>
        /// Ошибки последней операции.
        /// </summary>
        public List<Exception> Errors { get; private set; }

        /// <summary>
        /// Сообщения всех ошибок последней операции.
        /// </summary>
        public string AggregatedErrorMessage
        {
            get { return string.Join("\r\n", Errors.Select(e => e.Message)); }
        }

        /// <summary>
        /// Возвращает поставщик хранилища конфигурации.
        /// </summary>
        protected abstract IConfigurationProvider GetConfigurationProvider();

        /// <summary>
        /// Возвращает процедуру перевода данных версии <paramref name="startVersion"/> в версию <paramref name="currVersion"/>.
        /// По умолчанию данные читаются как есть, а новая конфигурация получает значения по умолчанию.
        /// </summary>
        protected virtual UpdateDataDelegate BuildUpdateDelegate(int startVersion, int currVersion)
        {
            return () =>
            {
                if (Configuration.IsNew)
                {
                    ConfigurationData = new T();
                    ConfigurationData.SetDefaultValues();
                }
                else
                {
                    ConfigurationData = DeserializeData();
                }
            };
        }

        /// <summary>
        /// Версия конфигурации, прочитанной из хранилища.
        /// </summary>
        public int GetCurrentVersion()
        {
            return Configuration == null ? 0 : Configuration.ConfigurationVersion;
        }

        /// <summary>
        /// Загружает конфигурацию. Если версия хранилища отличается от текущей, загрузка завершается ошибкой
        /// <see cref="ConfigurationManagerException"/> с вложенным <see cref="InvalidOperationException"/>
        /// (конфигурацию нужно обновить <see cref="UpdateConfiguration"/>).
        /// </summary>
        /// <returns>true, если конфигурация загружена; иначе ошибки в <see cref="Errors"/>.</returns>
        public bool LoadConfiguration()
        {
            return Execute(() =>
            {
                Configuration = GetConfigurationProvider().LoadConfiguration();
                if (Configuration.IsNew)
                {
                    BuildUpdateDelegate(0, CurrentVersion)();
                }
                else if (Configuration.ConfigurationVersion != CurrentVersion)
                {
                    throw new ConfigurationManagerException(
                        string.Format(CultureInfo.CurrentCulture, "Версия конфигурации [{0}] отличается от текущей версии [{1}].", Configuration.ConfigurationVersion, CurrentVersion),
                        "Ошибка загрузки конфигурации",
                        new InvalidOperationException("Требуется обновление конфигурации."));
                }
                else
                {
                    ConfigurationData = DeserializeData();
                }

                ConfigurationData.Validate(validateExisting);
            });
        }

        /// <summary>
        /// Обновляет конфигурацию хранилища до текущей версии и сохраняет её.
        /// </summary>
        public bool UpdateConfiguration()
        {
            return Execute(() =>
            {
                Configuration = GetConfigurationProvider().LoadConfiguration();
                BuildUpdateDelegate(Configuration.ConfigurationVersion, CurrentVersion)();
                ConfigurationData.Validate(validateExisting);
                Save();
            });
        }

        /// <summary>
        /// Сохраняет данные конфигурации в хранилище с текущей версией.
        /// </summary>
        public bool SaveConfiguration()
        {
            return Execute(() =>
            {
                if (ConfigurationData == null)
                {
                    throw new ConfigurationManagerException(Resources.ErrMsgConfigurationNotLoaded, "Ошибка сохранения конфигурации");
                }

                ConfigurationData.Validate(validateExisting);
                Save();
            });
        }

        /// <summary>
        /// Десериализует <see cref="ConfigurationData"/> из данных <see cref="Configuration"/>.
        /// </summary>
        protected T DeserializeData()
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var reader = XmlReader.Create(new StringReader(Configuration.CurrentData)))
            {
                return (T)serializer.ReadObject(reader);
            }
        }

        private void Save()
        {
            var serializer = new DataContractSerializer(typeof(T));
            var writer = new StringWriter(CultureInfo.InvariantCulture);
            using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                serializer.WriteObject(xml, ConfigurationData);
            }

            var configuration = new InstanceConfiguration(writer.ToString(), DateTime.Now.ToString(CultureInfo.InvariantCulture), CurrentVersion);
            GetConfigurationProvider().SaveConfiguration(configuration);
            Configuration = configuration;
        }

        private bool Execute(Action action)
        {
            Errors.Clear();
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Errors.Add(ex);
                return false;
            }
        }
    }
}
