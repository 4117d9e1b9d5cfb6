using NortaVio.DSS.Common.Notification.Properties;
using System;

namespace NortaVio.DSS.Common.Notification.Data
{
    /// <summary>
    /// Splits a "TypeName,AssemblyName" string so the type can be located later.
    /// </summary>
    public class TypeDescription
    {
        /// <summary>
        /// Имя сборки, содержащей указанный тип.
        /// </summary>
        public string AssemblyName { get; protected set; }

        /// <summary>
        /// Тип
        /// </summary>
        public string TypeName { get; protected set; }

        /// <summary>
        /// Типизированное строковое представление.
        /// </summary>
        public string AssemblyQualifiedTypeName
        {
            // Rebuilt without a space after the comma; whitespace kept from the split stays in
            // each part.
            get { return TypeName + "," + AssemblyName; }

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="typeString">Типизированное строковое представление типа оповещателя, вида типа "[пространство имен.]имя_класса, имя_сборки.</param>
        internal TypeDescription(string typeString)
        {
            if (string.IsNullOrEmpty(typeString))
            {
                throw new ArgumentNullException("typeString");
            }

            // Empty pieces are dropped, so "A,,B" counts as two parts, while any third piece, such
            // as an assembly version, is rejected.
            var typeDescArray = typeString.Split(new string[] { ","}, StringSplitOptions.RemoveEmptyEntries);
            if (typeDescArray.Length != 2)
            {
                throw new ArgumentException(
                    string.Format(Resources.ErrMsgInvalidNotifierOrPluginTypeFormat, typeString), "typeString");
            }

            // Parts are not trimmed, so "A, B" stores " B" as AssemblyName.
            TypeName = typeDescArray[0];
            AssemblyName = typeDescArray[1];
        }

        /// <summary>
        /// Защита от создания пустого класса
        /// </summary>
        protected TypeDescription()
        {
        }
    }
}
