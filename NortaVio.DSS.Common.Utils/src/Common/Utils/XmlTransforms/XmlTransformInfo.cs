using System;
using System.Collections.Generic;
using System.Linq;
using NortaVio.DSS.Common.Utils.Plugins;

namespace NortaVio.DSS.Common.Utils.XmlTransforms
{
    public class XmlTransformInfo : IPluginInfo
    {
        private List<String> ids;
        
        /// <summary>
        /// Имя класса, содержащего реализацию трансформации.
        /// </summary>
        public String ClassName { get; set; }

        /// <summary>
        /// Имя сборки, содержащей реализацию трансформации.
        /// </summary>
        public String AssemblyName { get; set; }

        /// <summary>
        /// Параметры трансформации.
        /// </summary>
        public Dictionary<String, String> Parameters { get; set; }
        
        /// <summary>
        /// Информация о трансформации.
        /// </summary>
        public List<String> Identificators
        {
            get { return ids; }
            set
            {
                // A null list throws here before the check. A list with any null or empty entry is
                // rejected and the old list is kept.
                if (value.Any(string.IsNullOrEmpty))
                {
                    throw new InvalidOperationException("Невозможно задать пустой идентификатор");
                }

                ids = value;
            }
        }
    }
}
