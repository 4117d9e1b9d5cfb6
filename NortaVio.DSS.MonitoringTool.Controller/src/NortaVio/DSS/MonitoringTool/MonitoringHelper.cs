/*
 * Static helpers for the monitoring tool. One builds a service's metadata ("mex") address and
 * loads its endpoints. Others collect exception messages along the inner-exception chain. Two
 * protect and unprotect strings with Windows DPAPI at machine scope, stored as uppercase hex. The
 * last cuts out the text between two delimiters.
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
        #region serviceamethods
        /// <summary>
        /// Получить все доступные конечные точки в службе
        /// </summary>
        /// <param name="serviceAddress">Адрес службы</param>
        /// <returns>Типы конечных точек</returns>
        public static ServiceEndpointCollection LoadMetadata(string serviceAddress)
        {
            // The endpoint list is read from the loader after CreateConfig has run against the mex
            // address.
            string address = CreateMexAddress(serviceAddress);
            ServiceMetadataLoader mg = new ServiceMetadataLoader()
            {
                ServiceMetadataAddress = address
            };
            mg.CreateConfig();
            return mg.Endpoints;
        }

        /// <summary>
        /// Формирование адреса Mex-службы по адресу сервиса
        /// </summary>
        /// <param name="serviceAddress">Адрес сервиса</param>
        /// <returns>Адрес Mex-службы</returns>
        public static string CreateMexAddress(string serviceAddress)
        {
            string address = serviceAddress;
            if (string.IsNullOrEmpty(address))
                throw new ArgumentNullException("serviceAddress");
            if (!address.EndsWith("/"))
                address = address + "/";
            address = address + "mex";
            return address;
        }
        #endregion

        #region ExceptionMethods
        /// <summary>
        /// The list runs from the outermost message to the innermost, so it always has at least one
        /// entry.
        /// </summary>
        public static List<string> GetAllInnerExceptionMessages(Exception ex)
        {
            List<string> exMessages = new List<string>();
            exMessages.Add(ex.Message);
            Exception temp = ex;
            while (temp.InnerException != null)
            {
                exMessages.Add(temp.InnerException.Message);
                temp = temp.InnerException;
            }
            return exMessages;
        }

        /// <summary>
        /// Gives the innermost exception's message, or the outer message when there is no inner
        /// exception.
        /// </summary>
        public static string GetLastInnerExceptionMessage(Exception ex)
        {
            return GetAllInnerExceptionMessages(ex).LastOrDefault();
        }
        #endregion
        #region PasswordMethods
        /// <summary>
        /// Empty input gives an empty string without calling DPAPI. Otherwise the UTF-8 bytes are
        /// protected with LocalMachine scope, which ties the result to this machine, and are
        /// returned as hex.
        /// </summary>
        public static string ProtectString(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;
            var decryptedData = Encoding.UTF8.GetBytes(data);
            return ByteArrayToString(ProtectedData.Protect(decryptedData, null, DataProtectionScope.LocalMachine));
        }

        public static string UnprotectString(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;
            try
            {
                var encyptedData = StringToByteArray(data);
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(encyptedData, null, DataProtectionScope.LocalMachine));
            }
            catch(Exception)
            {
                // Any failure, such as bad hex or data protected on another machine, gives an
                // empty string, the same result as empty input.
                return string.Empty;
            }
        }
        /// <summary>
        /// BitConverter gives "0A-1F", and removing the dashes gives "0A1F".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace("-", "");
        }

        /// <summary>
        /// Reads two hex characters per byte: "0A1F" becomes {0x0A, 0x1F}.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
        #endregion

        #region JsonParse

        /// <summary>
        /// Uses the first occurrence of each delimiter. For example, first "\"id\":\"", second "\""
        /// and target {"id":"42"} give "42".
        /// </summary>
        public static string GetSubstringByString(string firstDelemiter, string secondDelimiter, string targetString)
        {
            int start = targetString.IndexOf(firstDelemiter) + firstDelemiter.Length;
            string tmpString = targetString.Substring(start);
            return tmpString.Substring(0, tmpString.IndexOf(secondDelimiter));
        }
        #endregion
    }
}
