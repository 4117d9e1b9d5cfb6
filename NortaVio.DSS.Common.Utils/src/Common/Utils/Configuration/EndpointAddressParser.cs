using System;
using System.Text;

namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Класс обеспечивает разбор адреса конечной точки сервиса
    /// </summary>
    public class EndpointAddressParser
    {
        /// <summary>
        /// Текущий URI конечной точки
        /// </summary>
        private readonly Uri endpointAddress;

        /// <summary>
        /// Расширение WCF сервисов
        /// </summary>
        private const string DefaultServiceExtension = ".svc";

        /// <summary>
        /// Имя WCF сервиса
        /// </summary>
        private string serviceName;
        /// <summary>
        /// Appended to the service name to form serviceFullName, which is the marker the parser
        /// splits the address on.
        /// </summary>
        private readonly string serviceExtension;

        /// <summary>
        /// Протокол адреса конечной точки WCF сервиса
        /// </summary>
        private string scheme;

        /// <summary>
        /// Имя хоста сервиса
        /// </summary>
        private string host;

        /// <summary>
        /// Номер порта сервиса
        /// </summary>
        private int port;

        /// <summary>
        /// Имя приложения
        /// </summary>
        private string appName;

        /// <summary>
        /// Динамическая метка изменения данных
        /// </summary>
        private bool changed;

        /// <summary>
        /// Метаданные конечной точки WCF сервиса
        /// </summary>
        private Uri mexAddress;

        /// <summary>
        /// ServiceName + extension
        /// </summary>
        private string serviceFullName;

        /// <summary>
        /// Part of url after "serviceFullName"
        /// </summary>
        private string relativeEndpointAddress;

        /// <summary>
        /// Конструктор инициализирует новый объект данными из указанного URI
        /// конечной точки без указания имени сервиса.
        /// </summary>
        /// <param name="endpointAddress">Адрес конечной точки WCF сервиса (service adress)</param>
        /// <exception cref="System.ArgumentNullException">Адрес конечной точки не указан (<paramref name="endpointAddress"/> равен null)</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки WCF сервиса некорректен</exception>
        /// <exception cref="System.ArgumentNullException">Параметр <paramref name="endpointAddress"/> равен null</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки не абсолютный (relative)</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки WCF сервиса некорректен</exception>
        public EndpointAddressParser(Uri endpointAddress) : this(endpointAddress, null, DefaultServiceExtension) { }

        /// <summary>
        /// Конструктор инициализирует новый объект данными из указанного URI конечной точки
        /// </summary>
        /// <param name="endpointAddress">Адрес конечной точки WCF сервиса (service adress)</param>
        /// <param name="serviceName">Имя WCF сервиса</param>
        /// <param name="serviceExtension">Расширение WCF сервиса</param>
        /// <exception cref="System.ArgumentNullException">Адрес конечной точки не указан (<paramref name="endpointAddress"/> равен null)</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки WCF сервиса некорректен</exception>
        /// <exception cref="System.ArgumentNullException">Параметр <paramref name="endpointAddress"/> равен null</exception>
        /// <exception cref="System.ArgumentNullException">Параметр <paramref name="serviceExtension"/> равен null</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки не абсолютный (relative)</exception>
        /// <exception cref="System.InvalidOperationException">Некорректное имя или расширение WCF сервиса</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки WCF сервиса некорректен</exception>
        private EndpointAddressParser(Uri endpointAddress, string serviceName, string serviceExtension)
        {
            if (endpointAddress == null)
            {
                throw new ArgumentNullException(nameof(endpointAddress));
            }

            if (serviceExtension == null)
            {
                throw new ArgumentNullException(nameof(serviceExtension));
            }

            this.endpointAddress = endpointAddress;
            this.serviceName = serviceName;
            this.serviceExtension = serviceExtension;
            // With serviceName null this is just the extension, e.g. ".svc"; Init then uses it as
            // the split marker and rebuilds the full name from the parsed service name.
            this.serviceFullName = this.serviceName + this.serviceExtension;

            // Init runs last because it reads serviceName, serviceExtension and serviceFullName
            // set above.
            Init(this.endpointAddress);
        }

        /// <summary>
        /// Возвращает или устанавливает протокол URI
        /// </summary>
        public string Scheme
        {
            get { return scheme; }
            set
            {
                scheme = value;
                changed = true;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает имя хоста в URI
        /// </summary>
        public string Host
        {
            get { return host; }

            set
            {
                // A null host is stored as an empty string, so ToString and the metadata address
                // never print "null" for it.
                if (value == null) { value = string.Empty; }
                host = value;
                changed = true;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает номер порта в URI 
        /// </summary>
        public int Port
        {
            get { return port; }
            set
            {
                port = value;
                changed = true;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает имя приложения в URI
        /// </summary>
        public string ApplicationName
        {
            get { return appName; }
            set
            {
                appName = value;
                changed = true;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает имя WCF сервиса в URI
        /// </summary>
        public string ServiceName
        {
            // Returns the name including the extension; the setter likewise expects the full name,
            // e.g. "Sign.svc", not "Sign".
            get { return serviceFullName; }
            set
            {
                serviceFullName = value;
                changed = true;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает строку, определяющую путь к конечной точке сервиса, расположенную
        /// после <see cref="ServiceName"/>.
        /// </summary>
        public string RelativeAddress
        {
            get { return relativeEndpointAddress;  }
            set
            {
                relativeEndpointAddress = value;
                changed = true;
            }
        }


        /// <summary>
        /// Возвращает Uri метаданных из текущего адреса конечной точки
        /// </summary>
        public Uri MexAddress
        {
            get
            {
                // The metadata address is rebuilt only after a setter has run; changed is never
                // reset here, so each later read rebuilds it again.
                if (changed)
                {
                    mexAddress = new Uri(CreateMexAddress());
                }
                return mexAddress;
            }
        }

        /// <summary>
        /// Возвращает строковое представление объекта
        /// </summary>
        /// <returns>Строку, представляющую объект</returns>
        public override string ToString()
        {
            string p = string.Empty;
            // The port is written only when it differs from the scheme's default: http on 8080
            // gives ":8080", https on 443 gives nothing. Other schemes never show a port.
            if ((scheme == Uri.UriSchemeHttp && port != 80) || (scheme == Uri.UriSchemeHttps && port != 443))
            {
                p = ":" + port;
            }

            // The relative part already begins with "/" when taken from the split in Init; a "/" is
            // added only when it is missing, e.g. ".../Sign.svc/ws".
            string r = relativeEndpointAddress;
            if (!string.IsNullOrEmpty(r) && !r.StartsWith("/"))
            {
                r = "/" + r;
            }
            return String.Format("{0}://{1}{2}/{3}/{4}{5}",
                scheme, host, p, appName, serviceFullName, r);
        }

        /// <summary>
        /// Инициализирует внутренние переменные для создания адреса конечной точки
        /// </summary>
        /// <param name="address">URI адреса конечной точки WCF сервиса</param>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки не абсолютный (relative)</exception>
        /// <exception cref="System.InvalidOperationException">Некорректное имя или расширение WCF сервиса</exception>
        /// <exception cref="System.InvalidOperationException">Указанный адрес конечной точки WCF сервиса некорректен</exception>
        private void Init(Uri address)
        {
            // A null name with an empty extension leaves nothing to split the address on, so this
            // is rejected before parsing.
            if (string.IsNullOrEmpty(serviceFullName))
            {
                throw new InvalidOperationException("The service name or the service extension must be specified.");
            }

            var uri = new UriBuilder(address);
            if (!uri.Uri.IsAbsoluteUri)
            {
                throw new InvalidOperationException("The endpoint uri must be an absolute uri.");
            }

            // Segments[0] is the root "/", so at least two segments are needed before Segments[1]
            // can give a first guess at the application name.
            if (uri.Uri.Segments.Length < 2)
            {
                throw new InvalidOperationException("The endpoint uri must contain at least two segments. The root segment and application name.");
            }

            scheme = uri.Scheme;
            host = uri.Host;
            port = uri.Port;

            // Only a first guess; it is replaced below whenever the service path has more than one
            // segment.
            appName = uri.Uri.Segments[1].Trim('/');
            relativeEndpointAddress = string.Empty;
            var absolutePath = address.AbsoluteUri;

            // Only the extension-split path is handled; any given service name is rejected here,
            // so the branch below always runs.
            if (serviceName != null)
            {
                throw new NotImplementedException("The self-hosted services is not supported.");
            }

            if (serviceName == null)
            {
                var appNameSplitted = absolutePath.Split(new[] { serviceFullName }, StringSplitOptions.RemoveEmptyEntries);
                if (appNameSplitted.Length > 2 || appNameSplitted.Length < 1)
                {
                    throw new InvalidOperationException("This kind of an URI cannot be parsed.");
                }

                // A second part is whatever follows the extension and becomes the relative
                // address, leading slash included.
                if (appNameSplitted.Length == 2)
                {
                    relativeEndpointAddress = appNameSplitted[1];
                }

                var segments = appNameSplitted[0].Split('/');

                if (segments.Length == 0)
                {
                    throw new InvalidOperationException("This kind of an URI cannot be parsed.");
                }

                // The last path piece before the extension is the service name, e.g. "Sign" from
                // ".../app/Sign".
                serviceName = segments[segments.Length - 1];
                serviceFullName = serviceName + serviceExtension;

                if (segments.Length > 1)
                {
                    var appNameBuilder = new StringBuilder();
                    for (int i = segments.Length - 2; i > 0; i--)
                    {
                        if (segments[i].Contains(host))
                        {
                            break;
                        }
                        appNameBuilder.Insert(0, '/');
                        appNameBuilder.Insert(0, segments[i]);
                    }

                    appName = appNameBuilder.ToString().Trim('/');
                }
            }

            // Built eagerly and changed cleared, so MexAddress returns this cached value until a
            // setter runs.
            mexAddress = new Uri(CreateMexAddress());
            changed = false;
        }

        /// <summary>
        /// Создает адрес метаданных конечной точки WCF сервиса
        /// </summary>
        /// <returns>Строку  (URI) адреса метаданных</returns>
        private string CreateMexAddress()
        {
            string p = string.Empty;
            // Same default-port rule as ToString, so both addresses agree on when a port appears.
            if ((scheme == Uri.UriSchemeHttp && port != 80) || (scheme == Uri.UriSchemeHttps && port != 443))
            {
                p = ":" + port;
            }

            return String.Format("{0}://{1}{2}/{3}/{4}/mex",
                scheme, host, p, appName, serviceFullName);
        }
    }
}
