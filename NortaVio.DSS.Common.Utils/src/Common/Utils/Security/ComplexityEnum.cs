namespace NortaVio.DSS.Common.Utils.Security
{
    /// <summary>
    /// Сложность случайной строки <see cref="RandomGenerator"/>: число используемых наборов символов
    /// (цифры, строчные и прописные латинские буквы, спецсимволы - по порядку).
    /// </summary>
    public enum ComplexityEnum
    {
        /// <summary>Цифры и латинские буквы.</summary>
        Fair = 3
    }
}
