/*
 * Reads and writes the settings of a store record, either a provider or a group, kept as an XML
 * string in the record's Settings field. The base class parses that string into a dictionary keyed
 * by NortaVioviderParam and serializes the dictionary back; each subclass only binds
 * StoredSettings to its entity's field. LoadConfiguration replaces Settings only when parsing
 * produced no errors. SaveConfiguration changes only the entity in memory, and persisting it is up
 * to the caller. Both return false on failure and leave the reasons in AggregatedErrorMessage.
 */
namespace NortaVio.DSS.Common.Cryptography.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using NortaVio.DSS.Common.Cryptography.Entities;
    using NortaVio.DSS.Common.Cryptography.Enums;

    /// <summary>
    /// Настройки записи хранилища (провайдера или группы), сохранённые в её поле Settings в виде
    /// &lt;Settings&gt;&lt;Param Name="..."&gt;значение&lt;/Param&gt;&lt;/Settings&gt;.
    /// </summary>
    public abstract class DssSettingsConfigurationManagerBase
    {
        private readonly bool validate;
        /// <summary>
        /// Holds errors from the most recent Load or Save only, since both clear it first.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        /// <param name="validate">Проверять сохранённые настройки: неизвестное имя параметра
        /// делает конфигурацию ошибочной. Без проверки такие параметры пропускаются.</param>
        protected DssSettingsConfigurationManagerBase(bool validate)
        {
            this.validate = validate;
        }

        /// <summary>
        /// Load assigns a new dictionary rather than updating this one, so references taken earlier
        /// keep the old contents.
        /// </summary>
        public IDictionary<NortaVioviderParam, string> Settings { get; set; } = new Dictionary<NortaVioviderParam, string>();

        public string AggregatedErrorMessage => string.Join(Environment.NewLine, errors);

        protected abstract string StoredSettings { get; set; }

        public bool LoadConfiguration()
        {
            errors.Clear();
            var settings = new Dictionary<NortaVioviderParam, string>();
            try
            {
                // A null or empty stored string gives an empty dictionary and a true result.
                if (!string.IsNullOrEmpty(StoredSettings))
                {
                    foreach (var param in XElement.Parse(StoredSettings).Elements("Param"))
                    {
                        var name = (string)param.Attribute("Name");
                        // TryParse also accepts numeric and comma-joined text, so IsDefined drops
                        // values that are not a declared member. A name that appears twice keeps
                        // its last value.
                        if (Enum.TryParse(name, out NortaVioviderParam key) && Enum.IsDefined(typeof(NortaVioviderParam), key))
                            settings[key] = param.Value;
                        else if (validate)
                            errors.Add($"Неизвестный параметр криптопровайдера [{name}].");
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed XML counts as an error even when validate is off.
                errors.Add("Ошибка чтения настроек криптопровайдера: " + ex.Message);
            }
            // On failure the previous Settings dictionary stays in place.
            if (errors.Count > 0)
                return false;
            Settings = settings;
            return true;
        }

        public bool SaveConfiguration()
        {
            errors.Clear();
            try
            {
                // A null dictionary is saved as an empty Settings element and a null value as
                // empty text. For example, {ORDER: "3"} becomes <Settings><Param
                // Name="ORDER">3</Param></Settings> on one line, and the enum name in Name is what
                // Load parses back.
                StoredSettings = new XElement("Settings",
                    (Settings ?? new Dictionary<NortaVioviderParam, string>())
                        .Select(s => new XElement("Param", new XAttribute("Name", s.Key.ToString()), s.Value ?? string.Empty)))
                    .ToString(SaveOptions.DisableFormatting);
                return true;
            }
            catch (Exception ex)
            {
                errors.Add("Ошибка сохранения настроек криптопровайдера: " + ex.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// Настройки криптопровайдера в записи хранилища.
    /// </summary>
    public class DssNortaVioviderConfigurationManager : DssSettingsConfigurationManagerBase
    {
        private readonly NortaViovider entity;

        public DssNortaVioviderConfigurationManager(NortaViovider entity, bool validate) : base(validate)
        {
            this.entity = entity ?? throw new ArgumentNullException(nameof(entity));
        }

        /// <summary>
        /// Reads and writes the entity's field directly, so a successful save is visible on the
        /// entity at once.
        /// </summary>
        protected override string StoredSettings
        {
            get => entity.Settings;
            set => entity.Settings = value;
        }
    }

    /// <summary>
    /// Общие настройки группы криптопровайдеров в записи хранилища.
    /// </summary>
    public class DssGroupConfigurationManager : DssSettingsConfigurationManagerBase
    {
        private readonly Group entity;

        public DssGroupConfigurationManager(Group entity, bool validate) : base(validate)
        {
            this.entity = entity ?? throw new ArgumentNullException(nameof(entity));
        }

        protected override string StoredSettings
        {
            get => entity.Settings;
            set => entity.Settings = value;
        }
    }
}
