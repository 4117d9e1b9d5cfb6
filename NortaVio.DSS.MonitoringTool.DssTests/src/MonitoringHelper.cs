/*
 * Static helpers for the monitoring tool. They build a service's metadata-exchange address and
 * load its endpoints, flatten exception chains into message lists, and cut a substring between two
 * markers. They also protect strings with machine-scoped DPAPI and store the result as hex, which
 * StringToByteArray reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel.Description;
using System.Text;
using NortaVio.DSS.Common.MetadataLoader;

namespace NortaVio.DSS.MonitoringTool
{
    static class MonitoringHelper
    {
        public static ServiceEndpointCollection LoadMetadata(string serviceAddress)
        {
            string metadataAddress = CreateMexAddress(serviceAddress);
            ServiceMetadataLoader serviceMetadataLoader = new ServiceMetadataLoader
            {
                ServiceMetadataAddress = metadataAddress
            };
            serviceMetadataLoader.CreateConfig();

            return serviceMetadataLoader.Endpoints;
        }

        public static string CreateMexAddress(string serviceAddress)
        {
            string metadataAddress = serviceAddress;
            // Null or empty input throws instead of producing a bare "mex" address.
            if (string.IsNullOrEmpty(metadataAddress))
            {
                throw new ArgumentNullException(metadataAddress);
            }

            if (!metadataAddress.EndsWith(@"/"))
            {
                metadataAddress += @"/";
            }
            metadataAddress += "mex";

            return metadataAddress;
        }

        public static List<string> GetAllInnerExceptionMessages(Exception ex)
        {
            // Messages run from outermost to innermost, so the last entry belongs to the deepest
            // inner exception.
            var result = new List<string> { ex.Message };
            var curEx = ex;
            while (curEx.InnerException != null)
            {
                result.Add(curEx.InnerException.Message);
                curEx = curEx.InnerException;
            }
            return result;
        }

        public static string GetLastInnerExceptionMessage(Exception ex)
        {
            // The list always holds at least the outer message, so this returns the innermost
            // exception's message.
            return GetAllInnerExceptionMessages(ex).LastOrDefault();
        }

        public static string ProtectString(string data)
        {
            // LocalMachine scope means any account on the same machine can unprotect the value.
            return string.IsNullOrEmpty(data) ? string.Empty : ByteArrayToString(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), null, DataProtectionScope.LocalMachine));
        }

        public static string UnprotectString(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            // Malformed hex or data protected elsewhere returns an empty string, the same as empty
            // input.
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(StringToByteArray(data), null, DataProtectionScope.LocalMachine));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetSubstringByString(string firstDelemiter, string secondDelimiter, string targetString)
        {
            // For ("[", "]", "a[bc]d") the start is 1 + 1 = 2, the rest is "bc]d", and the result
            // is "bc". A missing second marker makes Substring throw.
            var findStartPosition = targetString.IndexOf(firstDelemiter) + firstDelemiter.Length;
            string substringFromTargetStringUntilEnd = targetString.Substring(findStartPosition);
            return substringFromTargetStringUntilEnd.Substring(
                0,
                substringFromTargetStringUntilEnd.IndexOf(secondDelimiter));
        }

        private static string ByteArrayToString(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace(@"-", "");
        }

        private static byte[] StringToByteArray(string hex)
        {
            var len = hex.Length;
            var bytes = new byte[len / 2];
            // Reads two hex digits per byte, so odd-length input throws on the final pair.
            for (var i = 0; i < len; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }
    }
}
