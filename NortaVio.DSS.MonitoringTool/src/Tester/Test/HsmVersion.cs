/*
 * Closed set of HSM versions, each a single shared instance keyed by its display text: the private
 * constructor registers every instance in a static dictionary, so GetTypeByName turns "Hsm 1.0"
 * back into V1 and ToString returns the same text.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    sealed class HsmVersion
    {
        private readonly string displayName;

        /// <summary>
        /// Must stay above V1 and V2, because static fields initialize in order and the
        /// constructors of those fields add to this dictionary.
        /// </summary>
        static readonly Dictionary<string, HsmVersion> VersionDictionary = new Dictionary<string, HsmVersion>();

        public static readonly HsmVersion V1 = new HsmVersion("Hsm 1.0");
        public static readonly HsmVersion V2 = new HsmVersion("Hsm 2.0");

        
        private HsmVersion(string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
                throw new ArgumentException("Отображаемое имя не может быть пустым", nameof(displayName));   

            this.displayName = displayName;
            VersionDictionary.Add(this.displayName, this);
        }

        public override string ToString()
        {           
            return this.displayName;
        }

        public static HsmVersion GetTypeByName(string stringToParse)
        {           
            if(VersionDictionary.ContainsKey(stringToParse))
                return VersionDictionary[stringToParse];
            throw new ArgumentException("Версия HMS типа " + stringToParse + " не найдена");
        }
    }
}
