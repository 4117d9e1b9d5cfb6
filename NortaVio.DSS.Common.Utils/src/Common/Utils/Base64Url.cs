/*
 * Converts bytes to and from the URL-safe Base64 alphabet. Encode builds standard Base64, cuts the
 * text at the first '=' and maps '+' to '-' and '/' to '_'. Decode maps those characters back and
 * restores the padding before calling Convert.FromBase64String.
 */
using System;

namespace NortaVio.DSS.Common.Utils
{
    public static class Base64Url
    {
        private static readonly Char base64PadCharacter = '=';
        private static readonly String base64PadCharacterString = "=";
        private static readonly String doubleBase64PadCharacter = "==";
        private static readonly Char base64Character62 = '+';
        private static readonly Char base64Character63 = '/';
        private static readonly Char base64UrlCharacter62 = '-';
        private static readonly Char _base64UrlCharacter63 = '_';

        /// <summary>
        /// Example: bytes 0xFB 0xFF give "+/8=", which becomes "+/8" after the split and "-_8"
        /// after the replacements.
        /// </summary>
        public static String Encode(Byte[] inArray)
        {
            if (inArray == null)
            {
                throw new ArgumentNullException("inArray");
            }
            //inArray - byte[]     The input array.
            //offset - int32     Offset in input array.
            //length - int32     The number of element of input array to convert.
            return Convert.ToBase64String(inArray, 0, inArray.Length).Split(new Char[] { base64PadCharacter })[0].Replace(base64Character62, base64UrlCharacter62).Replace(base64Character63, _base64UrlCharacter63);
        }

        public static Byte[] Decode(String str)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            str = str.Replace(base64UrlCharacter62, base64Character62);
            str = str.Replace(_base64UrlCharacter63, base64Character63);
            // The padding is rebuilt from the length modulo 4. "-_8" has length 3, gets one '='
            // and decodes from "+/8=".
            switch (str.Length % 4)
            {
                case 0:
                    return Convert.FromBase64String(str);
                case 2:
                    str += doubleBase64PadCharacter;
                    goto case 0;
                case 3:
                    str += base64PadCharacterString;
                    goto case 0;
                // A remainder of 1 cannot come from any byte count, so it is rejected.
                default:
                    throw new FormatException("IDX14700: Unable to decode: '" + str + "' as Base64url encoded string.");
            }
        }
    }
}
