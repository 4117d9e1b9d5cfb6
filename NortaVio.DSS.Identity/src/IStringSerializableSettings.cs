namespace NortaVio.DSS.Identity
{
    /// <summary>
    /// Сериализуемые в строку настройки
    /// </summary>
    public interface IStringSerializableSettings
    {
        /// <summary>
        /// Сериализовать параметры
        /// </summary>
        /// <returns></returns>
        string Serialize();

        /// <summary>
        /// Десериализовать параметры
        /// </summary>
        /// <param name="value"></param>
        void Deserialize(string value);
    }
}
