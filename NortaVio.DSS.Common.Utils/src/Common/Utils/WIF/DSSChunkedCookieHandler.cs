using System.Collections;
using System.Configuration;
using System.IdentityModel;
using System.IdentityModel.Services;
using System.Web;



namespace NortaVio.DSS.Common.Utils.WIF
{
    /// <summary>
    /// Обработчик COOKIE-набора с разделение на части в случае, если можно записать в теги заданного размера.
    /// </summary>
    public class DSSChunkedCookieHandler: CookieHandler
    {
        public const int DefaultChunkSize = 2000;
        public const int DefaultPortHttp = 80;
        public const int DefaultPortHttps = 443;

        static readonly string chunkSizeKey = "chunkSize";


        /// <summary>
        /// Размер чанка на который разделяется куки
        /// </summary>
        public int ChunkSize
        {
            get { return _chunkedCookieHandler.ChunkSize; }
        }

        /// <summary>
        /// Конструктор по-умолчанию, читает все свойства из файла конфигурации
        /// </summary>
        public DSSChunkedCookieHandler() : this (true) { }

        /// <summary>
        /// Конструктор, размер куки задается в параметре
        /// </summary>
        /// <param name="chunkSize">Размер кук, на которые они будут порезаны.</param>
        public DSSChunkedCookieHandler(int? chunkSize) : this(false, chunkSize) { }

        /// <summary>
        /// Приватный конструктор с флагом, указывающим, нужно ли пытаться загрузить 
        /// параметры из конфигурационного файла или все свойства заданы явно
        /// </summary>
        /// <param name="loadConfig">Флаг, является ли источником конфигурации файл настроек или же значения конструктора.</param>
        /// <param name="chunk">Размер кук, на которые они будут порезаны.</param>
        private DSSChunkedCookieHandler(bool loadConfig, int? chunk = null)
        {
            // Seeds the size for both constructors; when loading from config this value is
            // overwritten either by the parsed setting or by DefaultChunkSize.
            chunkSize = chunk ?? DefaultChunkSize;
            // Конфиг кука читается из секции dssCookieHandler описанной как ChunkedCookieHandler, 
            // a chunkSize равным 2000 (или заданным значением)
            if (loadConfig)
            {
                try
                {
                    // The section is expected to be readable as a Hashtable; any other section
                    // type makes the cast give null and the default size is used.
                    Hashtable config = ConfigurationManager.GetSection("dssCookieHandler") as Hashtable;
                    // A failed TryParse writes zero into chunkSize, so the default must be
                    // reassigned inside this branch rather than relying on the value seeded above.
                    if (config == null || !config.ContainsKey(chunkSizeKey) || !int.TryParse(config[chunkSizeKey] as string, out chunkSize))
                    {
                        chunkSize = DefaultChunkSize;
                    }
                }
                catch (ConfigurationErrorsException exc)
                {
                    // Rethrown with the inner exception attached so the original configuration
                    // error stays visible.
                    throw new ConfigurationErrorsException(string.Format("Error occured while configuring cookie handler {0}", exc.Message), exc);
                }
            }

            // All reads, writes and deletes delegate to this inner handler, so it must exist
            // before any override runs.
            _chunkedCookieHandler = new ChunkedCookieHandler(chunkSize);
            // Lower-cases the cookie path from the base handler, so the stored path does not
            // depend on the casing of the configured value.
            Path = Path.ToLowerInvariant();
        }
        
        protected override void DeleteCore(string name, string path, string domain, HttpContext context)
        {
            _chunkedCookieHandler.Delete(name, path, domain, context);
        }

        protected override byte[] ReadCore(string name, HttpContext context)
        {
            return _chunkedCookieHandler.Read(name, context);
        }

        protected override void WriteCore(byte[] value, string name, string path, string domain, System.DateTime expirationTime, bool secure, bool httpOnly, HttpContext context)
        {
            _chunkedCookieHandler.Write(value, name, path, domain, expirationTime, secure, httpOnly, context);
        }

        protected ChunkedCookieHandler _chunkedCookieHandler;
        private int chunkSize;
    }
}
