/*
 * Lists the accepted hash algorithm names in a public static array that callers can modify.
 */
namespace NortaVio.DSS.Common
{
    public static class HashAlgorithms
    {
        public static string[] SupportedHashAlgorithms = 
        {
            "SHA-1",
            "SHA-2",
            "GOST R 34.11-94",
            "GR 34.11-2012 256",
            "GR 34.11-2012 512",
            "MD5"
        };
    }
}
