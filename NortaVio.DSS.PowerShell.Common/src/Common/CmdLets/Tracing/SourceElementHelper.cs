/*
 * Reads and writes the name, switch and propagateActivity values of a trace source configuration
 * element through reflection, reaching the element's members by their names. The first instance
 * constructed looks up reflection handles for the public properties, the static
 * ConfigurationProperty fields and ConfigurationElement.SetPropertyValue, and stores them in
 * static fields. All later instances reuse those handles. The string getters throw
 * InvalidOperationException on a null or empty value. The setters pass the matching static
 * ConfigurationProperty to SetPropertyValue.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Tracing
{
    internal class SourceElementHelper
    {
        /// <summary>
        /// Passed as the flags argument of the internal SetValue call in the PropagateActivity
        /// setter.
        /// </summary>
        private const int ConfigurationValueModified = 0x00000002;
        /// <summary>
        /// The default registered for the propagateActivity property. A registration with any other
        /// default is replaced.
        /// </summary>
        private const string DefaultPropagateActivityValue = "false";

        /// <summary>
        /// The wrapped element. Every member reads or writes it.
        /// </summary>
        private ConfigurationElement sourceElement;

        /// <summary>
        /// Non-null once the first constructor has run. This signals that all the handles below are
        /// filled.
        /// </summary>
        private static Type typeSourceElement;
        private static PropertyInfo propInfoListeners;
        private static PropertyInfo propInfoName;
        private static PropertyInfo propInfoSwitchName;
        private static PropertyInfo propInfoSwitchValue;
        private static PropertyInfo propInfoSwitchType;
        private static MethodInfo methodInfoSetPropertyValue;
        /// <summary>
        /// These hold static fields of the element type that contain ConfigurationProperty objects.
        /// setFieldValue reads them.
        /// </summary>
        private static FieldInfo fieldInfoName;
        private static FieldInfo fieldInfoSwitchName;
        private static FieldInfo fieldInfoSwitchValue;
        private static FieldInfo fieldInfoSwitchType;

        public string Name
        {
            get
            {
                // The as-cast turns a non-string value into null. Null and empty both throw, so an
                // element with no name makes this getter throw instead of returning.
                var value = propInfoName.GetValue(this.sourceElement, null) as string;
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException();
                }

                return value;
            }
            // The name is written through SetPropertyValue with the static property descriptor,
            // not through the public property.
            set { setFieldValue(fieldInfoName, value); }
        }

        public string SwitchName
        {
            get
            {
                var value = propInfoSwitchName.GetValue(this.sourceElement, null) as string;
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException();
                }

                return value;
            }
            set { setFieldValue(fieldInfoSwitchName, value); }
        }
        public string SwitchValue
        {
            get
            {
                var value = propInfoSwitchValue.GetValue(this.sourceElement, null) as string;
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException();
                }

                return value;
            }
            set { setFieldValue(fieldInfoSwitchValue, value); }
        }
        public string SwitchType
        {
            get
            {
                var value = propInfoSwitchType.GetValue(this.sourceElement, null) as string;
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException();
                }

                return value;
            }
            set { setFieldValue(fieldInfoSwitchType, value); }
        }

        public ConfigurationElementCollection Listeners
        {
            // Returns null if the property value is not a ConfigurationElementCollection.
            get { return propInfoListeners.GetValue(this.sourceElement, null) as ConfigurationElementCollection; }
        }

        public bool PropagateActivity
        {
            get
            {
                // The raw stored value is read by key through the element's internal Values
                // collection. Its Value field is taken as a string. The result is false when there
                // is no entry, when the text is empty, or when bool.Parse rejects it. For example,
                // "yes" gives false and "True" gives true, since bool.Parse ignores case.
                var confValues = sourceElement.GetType().GetProperty("Values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sourceElement, null);
                var getConfValue = confValues.GetType().GetMethod("GetConfigValue", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string) }, new[] { new ParameterModifier(1) });
                var rv = false;
                var propValueObj = getConfValue.Invoke(confValues, new object[] { "propagateActivity" });
                if (propValueObj != null)
                {
                    var propValue = propValueObj.GetType().GetField("Value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(propValueObj) as string;
                    if (string.IsNullOrEmpty(propValue) == false)
                    {
                        try
                        {
                            rv = bool.Parse(propValue);
                        }
                        catch (FormatException) { }
                    }
                }

                return rv;
            }

            set
            {
                // _properties is a static collection on the element type, so adding or replacing
                // propagateActivity here affects every element of that type. The property is added
                // when missing, and removed and re-added when its default is not "false".
                var props = (ConfigurationPropertyCollection)sourceElement.GetType().GetField("_properties", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var needToAdd = false;
                if (!props.Contains("propagateActivity"))
                {
                    needToAdd = true;
                }
                else if (!object.Equals(props["propagateActivity"].DefaultValue, DefaultPropagateActivityValue))
                {
                    needToAdd = true;
                    props.Remove("propagateActivity");
                }

                if (needToAdd)
                {
                    props.Add(new ConfigurationProperty("propagateActivity", typeof(String), DefaultPropagateActivityValue, ConfigurationPropertyOptions.None));
                }

                var values = sourceElement.GetType().GetProperty("Values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sourceElement, null);
                var setValue = values.GetType().GetMethod("SetValue", BindingFlags.NonPublic | BindingFlags.Instance);
                // The value is stored lowercased, so true becomes "true", and it is marked with
                // the modified flag.
                setValue.Invoke(values, new object[] { "propagateActivity", value.ToString().ToLowerInvariant(), ConfigurationValueModified, null });

            }
        }

        /// <summary>
        /// Only the first instance fills the static handles, using its element's type. Later
        /// instances only store their element.
        /// </summary>
        public SourceElementHelper(ConfigurationElement sourceElement)
        {
            this.sourceElement = sourceElement;
            if (typeSourceElement != null)
            {
                return;
            }

            typeSourceElement = sourceElement.GetType();
            propInfoListeners = typeSourceElement.GetProperty("Listeners", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            propInfoName = typeSourceElement.GetProperty("Name", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            propInfoSwitchName = typeSourceElement.GetProperty("SwitchName", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            propInfoSwitchValue = typeSourceElement.GetProperty("SwitchValue", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            propInfoSwitchType = typeSourceElement.GetProperty("SwitchType", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public);
            // SetPropertyValue is looked up on the ConfigurationElement base type, not on the
            // element's own type.
            methodInfoSetPropertyValue = typeof(ConfigurationElement).GetMethod("SetPropertyValue", BindingFlags.Instance | BindingFlags.NonPublic);
            fieldInfoName = typeSourceElement.GetField("_propName", BindingFlags.Static | BindingFlags.NonPublic);
            fieldInfoSwitchName = typeSourceElement.GetField("_propSwitchName", BindingFlags.Static | BindingFlags.NonPublic);
            fieldInfoSwitchValue = typeSourceElement.GetField("_propSwitchValue", BindingFlags.Static | BindingFlags.NonPublic);
            fieldInfoSwitchType = typeSourceElement.GetField("_propSwitchType", BindingFlags.Static | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The field is static, so the instance argument to GetValue does not affect the result.
        /// The third argument to SetPropertyValue is false.
        /// </summary>
        private void setFieldValue(FieldInfo fieldInfo, object value)
        {
            var confProp = fieldInfo.GetValue(this.sourceElement) as ConfigurationProperty;
            methodInfoSetPropertyValue.Invoke(this.sourceElement, new object[] { confProp, value, false });
        }
    }
}
