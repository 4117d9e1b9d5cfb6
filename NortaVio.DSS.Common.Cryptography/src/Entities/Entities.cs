namespace NortaVio.DSS.Common.Cryptography.Entities
{
    using System;

    /// <summary>
    /// Запись хранилища о криптопровайдере. Настройки хранятся в Settings
    /// (см. DssNortaVioviderConfigurationManager).
    /// </summary>
    public class NortaViovider
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public int Type { get; set; }
        public int NortaVioviderTypeID { get; set; }
        public Guid GroupID { get; set; }
        public bool IsEnabled { get; set; }
        public string Settings { get; set; }
        public virtual Group Group { get; set; }
    }

    /// <summary>
    /// Запись хранилища о группе криптопровайдеров с общими настройками (сроки ключей).
    /// </summary>
    public class Group
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public string Settings { get; set; }
    }

    /// <summary>
    /// Запись хранилища о типе (классе) объекта криптопровайдера.
    /// </summary>
    public class NortaVioviderType
    {
        public int ID { get; set; }
        public string AssemblyName { get; set; }
        public string TypeName { get; set; }
        public string Description { get; set; }
    }
}
