/*
 * Defines data-contract configuration objects for service endpoints: a named binding, an endpoint,
 * and global timeout and message-size limits, each implementing IConfigurationObject through
 * Validate and SetDefaultValues. An endpoint refers to a binding only by the string name in its
 * BindingConfiguration property, and both default to the same resource name. Only
 * GlobalBindingConfiguration checks its values, bounding the timeouts from above and the message
 * size from below.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel.Configuration;

using NortaVio.DSS.Common.Utils.Properties;

namespace NortaVio.DSS.Common.Utils.Configuration.Endpoints
{
    /// <summary>
    /// DataMember Order fixes the serialized element order as Name, Type, Template.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class BindingConfiguration : IConfigurationObject
    {
        [DataMember(Order = 0)]
        public string Name { get; set; }
        [DataMember(Order = 1)]
        public BindingType Type { get; set; }
        [DataMember(Order = 2)]
        public string Template { get; set; }

        /// <summary>
        /// Leaves every property at its CLR default; call SetDefaultValues to get the default name
        /// and WSHTTP type.
        /// </summary>
        public BindingConfiguration()
        {
        }

        /// <summary>
        /// Performs no checks, and validateExisting is ignored.
        /// </summary>
        public void Validate(bool validateExisting)
        {
        }

        public void SetDefaultValues()
        {
            // The same resource name that EndpointConfiguration.SetDefaultValues assigns to its
            // BindingConfiguration, so a default endpoint and the default binding match by name.
            Name = Resources.DefaultBindingConfigurationName;
            Type = BindingType.WSHTTP;
            Template = null;
        }
    }

    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class EndpointConfiguration : IConfigurationObject
    {
        //Адрес точки доступа к службе
        [DataMember(Order = 0)]
        public string Address { get; set; }

        //Разрешенные службы
        [DataMember(Order = 1)]
        public bool isEnabled { get; set; }

        //Является ли указанная конечная точка перенаправляющей.
        [DataMember(Order = 2)]
        public bool isRouted { get; set; }

        //задает режим для указанной конечной точки.
        [DataMember(Order = 3)]
        public EndpointMode Mode { get; set; }

        //задает тип привязки для конечной точки.
        [DataMember(Order = 4)]
        public BindingType Type { get; set; }

        //задает имя конфигурации привязки, которая определяет поведение привязки для конечной точки.
        [DataMember(Order = 5)]
        public string BindingConfiguration { get; set; }

        //задает имя конечной точки.
        [DataMember(Order = 6, IsRequired = false)]
        public string Name { get; set; }

        /// <summary>
        /// Unlike BindingConfiguration, construction applies defaults, so a new instance starts
        /// disabled, not routed, in Message mode over WSHTTP.
        /// </summary>
        public EndpointConfiguration()
        {
            SetDefaultValues();
        }

        public void Validate(bool validateExisting)
        {
        }

        public void SetDefaultValues()
        {
            Name = string.Empty;
            Address = string.Empty;
            Mode = EndpointMode.Message;
            Type = BindingType.WSHTTP;
            isEnabled = false;
            isRouted = false;
            BindingConfiguration = Resources.DefaultBindingConfigurationName;
        }
    }


    /// <summary>
    /// Validate throws InvalidDataException on the first out-of-range value, checking receive
    /// timeout, then send timeout, then message size.
    /// </summary>
    [DataContract(Namespace = "http://dss.nortavio.ru/services/configuration/2015/01/")]
    public class GlobalBindingConfiguration : IConfigurationObject
    {
        private const int minMessageSize = 16 * 1024;//не следует рассматривать значения меньше 16 КБ, если службы передают данные, отличные от текста.
        /// <summary>
        /// 30-minute ceiling shared by both timeouts.
        /// </summary>
        private static readonly TimeSpan maxSendRecieveTimeOut = new TimeSpan( 0, 30, 0);
        [DataMember(Order = 0)]
        public TimeSpan RecieveTimeOut { get; set; }
        [DataMember(Order = 1)]
        public TimeSpan SendTimeOut { get; set; }
        [DataMember(Order = 2)]
        public int MaxMessageSize { get; set; }
        public void Validate(bool validateExisting)
        {
            // The comparison is strict, so exactly 30 minutes passes and 30 minutes 1 second
            // throws.
            if (RecieveTimeOut > maxSendRecieveTimeOut)
            {
                throw new InvalidDataException(string.Format(CultureInfo.CurrentCulture, Resources.ErrMsgInvalidConfgurationRecieveTimeOutTooLarge,
                    maxSendRecieveTimeOut, RecieveTimeOut));
            }

            if (SendTimeOut > maxSendRecieveTimeOut)
            {
                throw new InvalidDataException(string.Format(CultureInfo.CurrentCulture, Resources.ErrMsgInvalidConfgurationSendTimeOutTooLarge,
                    maxSendRecieveTimeOut, SendTimeOut));
            }

            // For example, 8192 is below 16 * 1024 = 16384 and throws, as do zero and negative
            // sizes; there is no upper limit.
            if(MaxMessageSize < minMessageSize)
            {
                throw new InvalidDataException(string.Format(CultureInfo.CurrentCulture, Resources.ErrMsgInvalidConfigurationMaxMsgSizeTooSmall,
                    minMessageSize, MaxMessageSize));
            }
        }

        public void SetDefaultValues()
        {
            RecieveTimeOut = new TimeSpan(0, 0, 30);
            SendTimeOut = new TimeSpan(0, 0, 30);
            // 5 * 1024 * 1024 = 5242880 bytes; together with the 30-second timeouts, the defaults
            // pass Validate.
            MaxMessageSize = 5 * 1024 * 1024;
        }
    }
}
