using System;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Tester
{
    /// <summary>
    /// Единица измерения интервала (часы, дни, месяцы, годы); экземпляры существуют только
    /// как статические поля ниже, поэтому их сравнивают через ==.
    /// </summary>
    public sealed class TimeScale
    {
        private readonly string displayName;

        static readonly Dictionary<string, TimeScale> ScaleDictionary = new Dictionary<string, TimeScale>();

        public static readonly TimeScale Hours = new TimeScale("Часы");
        public static readonly TimeScale Days = new TimeScale("Дни");
        public static readonly TimeScale Months = new TimeScale("Месяцы");
        public static readonly TimeScale Years = new TimeScale("Годы");

        private TimeScale(string displayName)
        {
            this.displayName = displayName;
            ScaleDictionary.Add(this.displayName, this);
        }

        public override string ToString()
        {
            return this.displayName;
        }

        public static TimeScale GetTypeByName(string stringToParse)
        {
            if (stringToParse != null && ScaleDictionary.ContainsKey(stringToParse))
                return ScaleDictionary[stringToParse];
            throw new ArgumentException("Единица измерения времени " + stringToParse + " не найдена");
        }
    }
}
