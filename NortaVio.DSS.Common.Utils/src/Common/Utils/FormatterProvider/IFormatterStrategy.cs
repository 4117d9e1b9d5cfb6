using System;

namespace NortaVio.DSS.Common.Utils.FormatterProvider
{
    /// <summary>
    /// Defines the <see cref="EscapeTypeEnum" />.
    /// </summary>
    public enum EscapeTypeEnum
    {
        /// <summary>
        /// Left first so it is 0, and default(EscapeTypeEnum) means no escaping; the values are
        /// implicit, so reordering changes stored numbers.
        /// </summary>
        none,
        json,
        xml,
        url
    }

    /// <summary>
    /// Defines the <see cref="ParamTypeEnum" />.
    /// </summary>
    public enum ParamTypeEnum
    {
        /// <summary>
        /// Left first so it is 0, the value of an unset ParamTypeEnum.
        /// </summary>
        Unspecified,
        Int,
        String,
        Date,
        Double,
        Default,
        SubString,
        Bool,
        StrFormat
    }
}
