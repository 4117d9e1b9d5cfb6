/*
 * Formats a TimeSpan as short Russian text that lists only the positive day, hour, minute and
 * second components, separated by spaces.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Набор методов-расширений для объектов класса <see cref="TimeSpan"/>.
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Выводит TimeSpan в читабельном виде.
        /// Пример: 1 д. 2 ч. 3 мин. 4 сек.
        /// </summary>
        public static string Verbouse(this TimeSpan timeSpan)
        {
            List<string> strLst = new List<string>();

            // The components are checked independently, so zeros in the middle are skipped: 1 day,
            // 0 hours and 5 minutes gives "1 д. 5 мин."; milliseconds never appear.
            if (timeSpan.Days > 0)
            {
                strLst.Add(string.Format("{0} д.", timeSpan.Days));
            }

            if (timeSpan.Hours > 0)
            {
                strLst.Add(string.Format("{0} ч.", timeSpan.Hours));
            }

            if (timeSpan.Minutes > 0)
            {
                strLst.Add(string.Format("{0} мин.", timeSpan.Minutes));
            }

            if (timeSpan.Seconds > 0)
            {
                strLst.Add(string.Format("{0} сек.", timeSpan.Seconds));
            }

            // Reached when every component is zero or below, as with zero, sub-second or negative
            // spans.
            if (strLst.Count == 0)
            {
                return "0 сек.";
            }

            return string.Join(" ", strLst);
        }
    }
}
