namespace NortaVio.DSS.Common.Utils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    using System.Collections;
    using System.Collections.Generic;

    using System.Collections.Specialized;
    using System.Security.Claims;
    using NortaVio.DSS.Common.Service;
    using NortaVio.DSS.Common.Utils.Actions;
    using System.IO;
    using System.Security.AccessControl;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Microsoft.Web.Administration;

    /// <summary>
    /// Extension and helper methods shared by the service: claims, URLs, Base64-URL, IIS access,
    /// system messages.
    /// </summary>
    public static class CommonUtil
    {
        // префикс типа claim, описывающего свойства доступа к операции
        private const string ActionClaimPrefix = "http://dss.nortavio.ru/identity/claims/action/";

        /// <summary>
        /// Определяет, содержит ли коллекция элементы.
        /// </summary>
        /// <typeparam name="T">Тип элементов коллекции.</typeparam>
        /// <param name="collection">Коллекция элементов.</param>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            // A null collection and an empty one both count as empty.
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Добавление параметра в строку SearchQuery для аадреса сайта в виде строки
        /// </summary>
        /// <param name="address">Адрес сайта в виде строки</param>
        /// <param name="key">Ключ параметра</param>
        /// <param name="value">Значение параметра</param>
        /// <returns>Итоговая строка, содержащая добавленный парамер</returns>
        public static string AddQueryStringParameter(string address, string key, string value)
        {
            Uri uri = null;

            // An unparsable address yields an empty string instead of an exception.
            if (!Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out uri))
                return string.Empty;
            
            // UriBuilder assumes the http scheme when none is given, so a relative address comes
            // back as an absolute http URI.
            return AddQueryStringParameter(uri, key, value).ToString();            
        }

        /// <summary>
        /// Provides a simple way to append a parameter to the query string fo a given uri instance.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Uri AddQueryStringParameter(this Uri uri, string key, string value)
        {
            var uriBuilder = new UriBuilder(uri.ToString());
            // Add keeps any existing value under the same key, so the key is sent twice rather
            // than replaced. Keys and values are URL-encoded when the collection is turned back
            // into text.
            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            query.Add(key, value);
            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Provides a simple way to parse the query string of a given uri instance.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static NameValueCollection ParseQueryString(this Uri uri)
        {
            var uriBuilder = new UriBuilder(uri.ToString());
            if (uriBuilder.Query == null)
                return new NameValueCollection(0);

            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            return query;
        }

        /// <summary>
        /// Проверка, является ли данный Claim in ID объекта пользователя ID объекта операции.
        /// ID объекта операции не может быть частью ID объекта пользователя, в силу того, что
        /// ID объекта операции может содержать много параметров, а ID объекта пользователя 
        /// только 4.
        /// </summary>
        /// <param name="claim">Объект <see cref="System.Security.Claims.Claim"/></param>
        /// <returns></returns>
        public static bool IsActionPropertyClaim(this Claim claim)
        {
            // This prefix test is case-sensitive, while the lookups below ignore case. A claim
            // whose prefix differs only in case is found by HasActionPropertyClaim but not
            // recognised here.
            return claim.Type.StartsWith(ActionClaimPrefix);
        }

        /// <summary>
        /// Проверка наличия claim по типу операции в объекте
        /// </summary>
        /// <param name="identity">instance <see cref="ClaimsIdentity"/></param>
        /// <param name="action">действия DSS</param>
        /// <returns>True или False</returns>
        public static bool HasActionPropertyClaim(this ClaimsIdentity identity, DSSActions action)
        {
            // The claim type is the prefix followed by the enum member name. An undefined numeric
            // value contributes its digits instead.
            var claimType = String.Format("{0}{1}", ActionClaimPrefix, action);
            return identity.HasClaim(x => x.Type.Equals(claimType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Возвращает свойства доступа к DSS-провайдеру
        /// </summary>
        /// <param name="identity">Пользовательские свойства (контекст) пользователя отправивший запрос</param>
        /// <param name="action">Действие, к которуму определяется доступ</param>
        /// <returns></returns>
        public static IEnumerable<DssActionProperty> GetActionPropery(this ClaimsIdentity identity, DSSActions action)
        {
            var claimType = String.Format("{0}{1}", ActionClaimPrefix, action);
            var claims = identity.FindAll(x => x.Type.Equals(claimType, StringComparison.OrdinalIgnoreCase));
            // Select is deferred, so each claim value is parsed into DssActionProperty only when
            // the result is enumerated. No matching claims gives an empty sequence.
            return claims.ToArray().Select(claim => new DssActionProperty(claim.Value));
        }

        /// <summary>
        /// Получить свойства доступа для идентификации
        /// </summary>
        /// <param name="identity">Пользовательские свойства (контекст) пользователя отправивший запрос</param>
        /// <param name="action">Действие, к которуму определяется доступ</param>
        /// <param name="default">Свойства по-умолчанию</param>
        /// <returns></returns>
        public static DssTransactionActionProperty GetTransacationActionPropery(this ClaimsIdentity identity, DSSActions action, DssTransactionActionProperty @default)
        {
            var claimType = String.Format("{0}{1}", ActionClaimPrefix, action);
            // Only the first matching claim whose value starts with the Identity type name is
            // used. Later ones are ignored.
            var claim = identity.FindFirst(x => x.Type.Equals(claimType, StringComparison.OrdinalIgnoreCase) &&
                    x.Value.StartsWith(DssActionPropertyType.Identity.ToString(), StringComparison.OrdinalIgnoreCase));
            if (claim != null)
            {
                return new DssTransactionActionProperty(claim.Value);
            }
            // The supplied default is returned as is and may be null.
            return @default;
        }

        /// <summary>
        /// Получить свойства доступа для идентификации
        /// </summary>
        /// <param name="identity">Пользовательские свойства (контекст) пользователя отправивший запрос</param>
        /// <param name="action">Действие, к которуму определяется доступ</param>
        /// <returns></returns>
        public static DssTransactionActionProperty GetTransacationActionPropery(this ClaimsIdentity identity, DSSActions action)
        {
            var claimType = String.Format("{0}{1}", ActionClaimPrefix, action);
            var claim = identity.FindFirst(x => x.Type.Equals(claimType, StringComparison.OrdinalIgnoreCase) &&
                    x.Value.StartsWith(DssActionPropertyType.Identity.ToString(), StringComparison.OrdinalIgnoreCase));
            if (claim != null)
            {
                return new DssTransactionActionProperty(claim.Value);
            }
            return null;
        }

        /// <summary>
        /// Вернуть название для политики MFA для интерфейса
        /// </summary>
        /// <param name="value">instance <see cref="MfaPolicy"/></param>
        /// <returns>имя перечисления на русском языке</returns>
        public static string GetMfaPolicyDisplayName(MfaPolicy value)
        {
            // An enum member not listed here throws, so new MfaPolicy values need a display name
            // added.
            switch (value)
            {
                case MfaPolicy.On:
                    return "Требуется";
                case MfaPolicy.Off:
                    return "Не требуется";
                case MfaPolicy.NotSet:
                    return "Не задана (управляется по пользователям)";
                default:
                    throw new InvalidOperationException(string.Format("Неизвестное значение политики {0}", value));
            }
        }

        /// <summary>
        /// Преобразование Hashtable в словарь
        /// </summary>
        /// <param name="parameters">Hashtable с параметрами</param>
        /// <returns>Словарь параметров</returns>
        public static IDictionary<string, string> HashtableToDictionary(Hashtable parameters)
        {
            Dictionary<string, string> success = new Dictionary<string, string>();
            foreach (var param in parameters.Keys)
            {
                // A key or value that is not a string throws InvalidCastException. A null value is
                // stored as null. A null Hashtable throws.
                success.Add((string)param, (string)parameters[param]); 
            }

            return success;
        }

        /// <summary>
        /// Grants the application pool identity of the given site application read access to the
        /// folder fileName. It needs rights to read the IIS configuration and to change the
        /// folder's ACL. It returns true or throws.
        /// </summary>
        public static bool GrantAccessToFile(string fileName, string applicationName, string siteID)
        {
            var identity = String.Empty; // identity для иходного информационного каталога

            // Определение ApplicationPool, который обслуживает данную директорию
            using (var serverManager = new ServerManager())
            {
                Application currentApplication = null;
                // A non-numeric siteID throws FormatException. The parsed value is widened only to
                // compare with Site.Id.
                long currentSiteID = Int32.Parse(siteID);

                // найдем нужный сайт
                foreach (var site in serverManager.Sites)
                {
                    if (site.Id == currentSiteID)
                    {
                        // The application path is "/" plus the name, so an empty applicationName
                        // selects the site's root application.
                        currentApplication = site.Applications[String.Format("/{0}", applicationName)];
                        break;
                    }
                }
                // A missing site and a missing application both end here.
                if (currentApplication == null)
                {
                    throw new NullReferenceException(String.Format("Не удалось найте веб-сайт (ID={0}) либо приложение {1}",
                        siteID, applicationName));
                }

                // The pool's virtual account has the form "IIS AppPool\<pool name>".
                identity = String.Format(@"IIS AppPool\{0}", currentApplication.ApplicationPoolName);
            }

            // теперь получаем разрешения доступа к содержимому каталога
            var directoryInfo = new DirectoryInfo(fileName);
            // Read-modify-write: existing entries are kept and one allow rule is added. The rule
            // grants Read that is inherited by the folder's files and subfolders at every depth.
            var directorySecurity = directoryInfo.GetAccessControl();

            // добавление Access Rule
            var fileSystemAccessRule = new FileSystemAccessRule(
                identity, 
                FileSystemRights.Read, // Read only access rights
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, // Inheritance sub folders and files
                PropagationFlags.None, // Propagation flags
                AccessControlType.Allow); 

            // добавляем access rule в список
            directorySecurity.AddAccessRule(fileSystemAccessRule);

            // устанавливаем права доступа
            directoryInfo.SetAccessControl(directorySecurity);
            return true;
        }

        /// <summary>
        /// Метод для объединения свойств в переданных коллекциях, без повторения
        /// </summary>
        /// <typeparam name="T">Тип коллекций, с которыми будем работать</typeparam>
        /// <param name="first">Первая коллекция</param>
        /// <param name="second">Вторая коллекция</param>
        /// <returns>Коллекция, получившаяся в результате объединения</returns>
        public static T Merge<T>(this T first, T second)
            where T : class, IDictionary<string, string>, new()
        {
            // обработка null-объектов
            if ((first == null || first.Count == 0) && second != null) return second;
            // When one side is empty, the other input instance itself is returned, not a copy. Two
            // empty non-null inputs return second.
            if ((second == null || second.Count == 0) && first != null) return first;
            
            if (first == null && second == null) return null;

            // On duplicate keys second wins. For example, first {a:1, b:2} and second {b:3, c:4}
            // give {a:1, b:3, c:4}.
            var success = new T();

            // добавляем все параметры объекта first
            foreach (var param in first.Keys)
                success.Add(param, first[param]);

            // добавляем все параметры из объекта second, если таких нет, а если есть, то заменяем значение на second-овское
            foreach (var param in second.Keys)
            {
                if (success.ContainsKey(param))
                {
                    success[param] = second[param];
                }
                else
                {
                    success.Add(param, second[param]);    
                }
            }

            return success;
        }

        /// <summary>
        /// Text is encoded as UTF-16 (Encoding.Unicode), two bytes per char, so the result must be
        /// decoded with Base64UrlSafeDecode and not as UTF-8.
        /// </summary>
        public static string Base64UrlSafeEncode(string str)
        {
            return Base64UrlEncode(Encoding.Unicode.GetBytes(str));
        }
        public static string Base64UrlSafeDecode(string encodedStr)
        {
            return Encoding.Unicode.GetString(Base64UrlDecode(encodedStr));
        }

        /// <summary>
        /// Base64-URL encoding
        /// </summary>
        /// <param name="value">Строка для кодирования</param>
        /// <returns></returns>
        public static string Base64UrlEncode(byte[] value)
        {
            // Зачищаем конечные знаки = , меняем символы на безопасные
            return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Base64-URL decoding
        /// </summary>
        /// <param name="value">Base64-URL строка</param>
        /// <returns></returns>
        public static byte[] Base64UrlDecode(String value)
        {
            // Меняем символы обратно на неккоректные, дополняем строку знаками =, в соответствии с Padding
            String std64str = value.Replace('_', '/').Replace('-', '+');

            // Unpadded length mod 4 says how much padding to restore. For example, "-_8" (length
            // 3) becomes "+/8=", which decodes to bytes FB FF. A remainder of 1 can never come
            // from encoding and is rejected.
            int pad = std64str.Length % 4;
            switch (pad)
            {
                case 0:
                    break;
                case 2:
                    std64str = std64str + "==";
                    break;
                case 3:
                    std64str = std64str + "=";
                    break;
                default:
                    throw new InvalidOperationException("Invalid BASE64URL string.");
            }

            // Characters outside the Base64-URL alphabet still throw FormatException here.
            return Convert.FromBase64String(std64str);
        }

        /// <summary>
        /// Получить системное сообщение по его коду и имени модуля для загрузки отображаемого текста<br/>
        /// (для совместимости с previous)
        /// </summary>
        /// <param name="errorCode">Код ошибки системы/сервиса</param>
        /// <param name="moduleName">(optional) Имя модуля, откуда извлекаем текст системного сообщения</param>
        /// <param name="message">Текст ошибки</param>
        /// <returns></returns>
        public static bool GetSystemMessage(Int32 errorCode, string moduleName, out string message)
        {
            message = null;
            try
            {
                IntPtr messagePtr = IntPtr.Zero;
                IntPtr moduleHandler = IntPtr.Zero;
                // With a module name, the message comes from that module's message table.
                // Otherwise it comes from the system table. Inserts are ignored because no
                // arguments are passed, so %1-style placeholders stay literal.
                FormatMessageFlags flags = String.IsNullOrEmpty(moduleName)
                    ? FormatMessageFlags.FORMAT_MESSAGE_ALLOCATE_BUFFER | 
                    FormatMessageFlags.FORMAT_MESSAGE_IGNORE_INSERTS | 
                    FormatMessageFlags.FORMAT_MESSAGE_FROM_SYSTEM
                    : FormatMessageFlags.FORMAT_MESSAGE_ALLOCATE_BUFFER | 
                    FormatMessageFlags.FORMAT_MESSAGE_FROM_HMODULE | 
                    FormatMessageFlags.FORMAT_MESSAGE_IGNORE_INSERTS;

                if (!String.IsNullOrEmpty(moduleName))
                {
                    // GetModuleHandle finds only modules already loaded into this process. A
                    // module that is not loaded gives false.
                    moduleHandler = GetModuleHandle(moduleName);
                    if (moduleHandler == IntPtr.Zero) return false;
                }

                // "получить" данные по сообщениям с ошибкой, используя внутренний механизм для получения буффера
                var length = FormatMessage(
                    flags,
                    moduleHandler,
                    (uint)errorCode,                   // message ID - a number that identifies the requested message.
                    0,                                 // language ID - automatically chooses the language
                    ref messagePtr,                     // буфер текста сообщения (создается алгоритмом формирования системных ошибок)
                    0,                                 // минимальный размер буфера
                    IntPtr.Zero                        // массив аргументов для подстановки в текст сообщения (если это необходимо)
                );

                // это на случай, если у нас от сообщения вернулась не строка, а так - лабуда
                if (length == 0) return false;

                // FormatMessage is bound without a CharSet, which means the ANSI variant, so the
                // buffer is read as ANSI text.
                message = Marshal.PtrToStringAnsi(messagePtr);
                // ALLOCATE_BUFFER makes the system allocate the buffer, so it has to be freed with
                // LocalFree after the text is copied.
                messagePtr = LocalFree(messagePtr);

                return true;
            }
            catch (Exception)
            {
                // Any exception yields false with message left null.
                return false;
            }
        }

        /// <summary>
        /// Подмена адреса у endpoint'а
        /// </summary>
        /// <param name="endpoint">Интерфейс</param>
        /// <param name="desiredAddress">Новый адрес</param>
        public static EndpointAddress GetActualAddress(this ServiceEndpoint endpoint, string desiredAddress)
        {
            // Only the URI changes; identity and headers are carried over. desiredAddress must be
            // an absolute URI, or UriFormatException is thrown.
            var original = endpoint.Address;
            var actual = new EndpointAddress(
                new Uri(desiredAddress), original.Identity, original.Headers.ToArray());

            return actual;
        }

        #region Native

        /// <summary>
        /// Преобразует защищенную строку в обычную строку
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SecureStringToString(SecureString value)
        {
            // A null SecureString and an empty one both give an empty string.
            if (value == null) return string.Empty;

            // The BSTR copy is freed in finally even if conversion throws. The returned string is
            // an ordinary managed string.
            var valuePtr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                Marshal.FreeBSTR(valuePtr);
            }
        }

        /// <summary>
        /// Генерация случайного ASCII-пароля
        /// </summary>
        /// <param name="rnd">Случайные данные</param>
        /// <returns>Пароль, содержхадий только печатные символы ASCII</returns>
        public static SecureString RandomToASCIIPassword(byte[] rnd)
        {
            // The password is the Base64 text of rnd, so it has 4*ceil(n/3) characters from A-Z,
            // a-z, 0-9, '+', '/' and '='. For example, 12 bytes give 16 characters, and 16 bytes
            // give 24 ending in "==". An empty array gives an empty password.
            var value = new SecureString();
            var b64 = Convert.ToBase64String(rnd);
            for (int i = 0; i < b64.Length; i++)
            {
                var symbol = b64[i];

                value.AppendChar(symbol);
            }
            return value;
        }

        #region P/Invoke Code

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr LocalFree(IntPtr hMem); // free memory when done

        [Flags]
        enum FormatMessageFlags : uint
        {
            FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100,

            FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200,

            FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000,

            FORMAT_MESSAGE_ARGUMENT_ARRAY = 0x00002000,

            FORMAT_MESSAGE_FROM_HMODULE = 0x00000800,

            FORMAT_MESSAGE_FROM_STRING = 0x00000400
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int FormatMessage(
            FormatMessageFlags dwFlags,
            IntPtr lpSource,
            uint dwMessageId,
            uint dwLanguageId,
            ref IntPtr lpBuffer,
            uint nSize,
            IntPtr Arguments);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        #endregion

        #endregion
   }
}
