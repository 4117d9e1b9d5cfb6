/*
 * Static helpers used by the monitoring tool. They derive a metadata exchange address from a
 * service address and load endpoints from it, flatten exception chains into message lists, and
 * encrypt strings with Windows DPAPI in machine scope, stored as hex. ProtectString and
 * UnprotectString are inverses through ByteArrayToString and StringToByteArray, and both turn null
 * or empty input into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using NortaVio.DSS.Common.MetadataLoader;
using System.ServiceModel.Description;
using System.Security.Cryptography;

namespace NortaVio.DSS.MonitoringTool
{
    using NortaVio.DSS.MonitoringTool.Configuration;

    internal static class MonitoringHelper
    {

        #region [internal apis]

        /// <summary>
        /// Зарузка метаданных
        /// </summary>
        /// <param name="serviceAddress"></param>
        /// <returns></returns>
        public static ServiceEndpointCollection LoadMetadata(string serviceAddress)
        {
            // The mex address is formed first, so a null or empty service address throws before
            // any loader is created.
            var mexAddress = CreateMexAddress(serviceAddress);
            var metadataLoader = new ServiceMetadataLoader { ServiceMetadataAddress = mexAddress };
            metadataLoader.CreateConfig();
            return metadataLoader.Endpoints;
        }

        /// <summary>
        /// A slash is added only when missing, so svc and svc/ both yield svc/mex.
        /// </summary>
        public static string CreateMexAddress(string serviceAddress)
        {
            var mexAddress = serviceAddress;
            if (string.IsNullOrEmpty(mexAddress))
            {
                throw new ArgumentNullException("serviceAddress");
            }

            if (!mexAddress.EndsWith("/"))
            {
                mexAddress += "/";
            }

            mexAddress += "mex";
            return mexAddress;
        }

        public static List<string> GetAllInnerExceptionMessages(Exception ex)
        {
            List<string> result = new List<string>();
            result.Add(ex.Message);
            var innerEx = ex;
            while (innerEx.InnerException!=null)
            {
                innerEx = innerEx.InnerException;
                result.Add(innerEx.Message);
            }

            return result;
        }

        /// <summary>
        /// The last entry is the innermost exception's message. The list is never empty, so when
        /// there is no inner exception this returns the outer message.
        /// </summary>
        public static string GetLastInnerExceptionMessage(Exception ex)
        {
            return GetAllInnerExceptionMessages(ex).LastOrDefault();
        }

        public static string ProtectString(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            // No extra entropy is used and the scope is the local machine, so any process on the
            // same machine can reverse the result while other machines cannot.
            return ByteArrayToString(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), null, DataProtectionScope.LocalMachine));
        }

        public static string UnprotectString(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            // Any failure, such as data protected on another machine or malformed hex, yields an
            // empty string, the same result as empty input.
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
            // For a[b]c with [ and ], start is 2, the tail is b]c and the result is b. A missing
            // second delimiter makes IndexOf return -1 and Substring throw.
            var start = targetString.IndexOf(firstDelemiter) + firstDelemiter.Length;
            var tempString = targetString.Substring(start);
            return tempString.Substring(0, tempString.IndexOf(secondDelimiter));
        }

        #endregion

        #region [private apis]

        /// <summary>
        /// Converts an array of bytes to a hex string
        /// </summary>
        /// <param name="ba">Array to convert</param>
        /// <returns></returns>
        private static string ByteArrayToString(byte[] ba)
        {
            // BitConverter produces pairs like 0A-FF; removing the dashes leaves two uppercase hex
            // digits per byte, giving 0AFF.
            return BitConverter.ToString(ba).Replace("-", "");
        }

        /// <summary>
        ///  Converts a hex string to an array of bytes
        ///  http://stackoverflow.com/a/321404
        /// </summary>
        /// <param name="hex">String to convert</param>
        /// <returns></returns>
        private static byte[] StringToByteArray(string hex)
        {
            var numChars = hex.Length;
            var bytes = new byte[numChars / 2];
            // Reads two digits per step. An odd-length string makes the final Substring run past
            // the end and throw, which UnprotectString turns into an empty result.
            for (var i = 0; i < numChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        #endregion
    }
}
