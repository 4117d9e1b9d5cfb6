using System.Collections.Generic;
using System.Linq;
namespace NortaVio.DSS.Common.Utils.Extensions
{
  /// <summary>
  /// Набор расширений для работы со стандартными словарями.
  /// </summary>
  public static class DictionaryExtensions
  {
    /// <summary>
    /// Возвращает строковое представление словаря такое как показано ниже.
    /// <code>[a, b], [c, d]</code>
    /// </summary>
    /// <param name="maxFieldLength">Максимальная длина выводимых элементов словаря. Остальные элементы сокращаются.</param>
    public static string Populate<TKey>(this IDictionary<TKey, string> dict, int maxFieldLength = 128)
    {
      // The literal text "null" or "empty" keeps log output readable instead of failing or
      // printing nothing.
      if (dict == null)
        return "null";

      if (dict.Count == 0)
        return "empty";

      // Each pair prints as "[key, value]"; entries after the first are cut to maxFieldLength
      // characters.
      return dict.Select(kvp => kvp.ToString()).Aggregate((a, b) => b == null ? "{a}, <не задано>" : b.Length <= maxFieldLength ? a + ", " + b : a + ", " + b.Substring(0, maxFieldLength));
    }

    /// <summary>
    /// Добавляет значение или заменяет существующее по ключу.
    /// </summary>
    public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
    {
      dict[key] = value;
    }
  }
}
