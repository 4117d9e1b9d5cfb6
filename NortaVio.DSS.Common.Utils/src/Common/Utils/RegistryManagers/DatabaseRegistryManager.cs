using System;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions;
using Microsoft.Win32;

namespace NortaVio.DSS.Common.Utils.RegistryManagers
{
    /// <summary>
    /// Реестра, содержащий информацию о базе данных и сервере баз данных.
    /// </summary>
    public class DatabaseRegistryManager : DssRegistryManager
    {
        #region Constants

        /// <summary>
        /// Ключ реестра, хранящий строку подключения к базе данных.
        /// </summary>
        protected static readonly string DbConnectionKey = @"DbConnectionString";

        #endregion

        #region Properties

        /// <summary>
        /// Если этот компонент устанавливается как часть IIS, 
        /// этот параметр содержит информацию о базе данных для этого компонента.
        /// </summary>
        public string ConnectionString { get; set; }

        #endregion

        #region Public static methods

        /// <summary>
        /// Создает запись реестра, содержащую информацию об экземпляре службы. 
        /// </summary>
        /// <param name="identifier">Идентификатор экземпляра.</param>
        /// <param name="dbConnectionString">Строка подключения к базе данных.</param>
        /// <param name="displayName">Имя экземпляра службы.</param>
        /// <param name="appType">Тип службы.</param>
        public static void AddInstance(
            string identifier,
            string dbConnectionString,
            string displayName,
            DssApplicationType appType)
        {
            // Every argument is required; an empty value for any of them rejects the instance
            // before the registry is touched.
            if (String.IsNullOrEmpty(identifier) ||
                String.IsNullOrEmpty(displayName) ||
                String.IsNullOrEmpty(dbConnectionString))
                throw new RegistryManagerInvalidDataException(
                    "Не удалось создать экземпляр. Параметры заданы неверно.");

            if (!IsUniqueDisplayName(displayName, appType))
                throw new RegistryManagerInvalidDataException(
                    String.Format("Экземпляр с именем [{0}] уже существует", displayName));

            // The identifier must pass IsMatch; the error text expects the form
            // SiteId/ApplicationName.
            if (!IsMatch(identifier))
                throw new RegistryManagerInvalidDataException(
                    String.Format("Неверный формат идентификатора {0}. Ожидался SiteId/ApplicationName", identifier));

            using (RegistryKey instancesKey = OpenBaseConfigurationKey(appType, true))
            {
                // A missing counter reads as zero, so the first instance stores a count of one.
                int instanceCount = (int)instancesKey.GetValue(InstanceCountKey, 0);
                // CreateSubKey also opens an existing key, so reusing an identifier overwrites its
                // values and still raises the count.
                using (RegistryKey instanceKey = instancesKey.CreateSubKey(identifier))
                {
                    // Incremented before the values are written, but stored only after the subkey
                    // is written, so a failure in SetDefaultValues leaves the count unchanged.
                    instanceCount++;
                    SetDefaultValues(instanceKey, displayName, dbConnectionString, identifier);
                }
                instancesKey.SetValue(InstanceCountKey, instanceCount);
            }

            // The instance just added becomes the default for this application type.
            SetDefaultInstance(identifier, appType);
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Проверка валидности данных в реестре.
        /// </summary>
        /// <param name="validateOnlyValues">При <c>true</c> Проверяет только введенные значения.</param>
        /// <exception cref="RegistryManagerException">Некорректные значения параметров реестра.</exception>
        public override void Validate(bool validateOnlyValues)
        {
            // An empty string fails only in full validation; with validateOnlyValues it is
            // accepted as not yet entered.
            if (String.IsNullOrEmpty(ConnectionString))
            {
                if (!validateOnlyValues)
                    throw new RegistryManagerInvalidDataException(
                        "Не задана стока подключения к Базе данных");
            }
            else
            {
                try
                {
                    // Built only to check the syntax; the builder throws on an invalid connection
                    // string and the result is discarded.
                    new SqlConnectionStringBuilder(this.ConnectionString);
                }
                catch (Exception e)
                {
                    throw new RegistryManagerInvalidDataException(
                        string.Format("Неверный формат строки подключения к Базе данных: {0}", e.Message));
                }
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Зашифровывает строку подключения к базе данных для сохранения в реестре.
        /// </summary>
        /// <param name="connStr">Строка подключения к базе данных.</param>
        /// <param name="word">Слово-идентификатор для шифрования.</param>
        /// <returns>Зашифрованная строка подключения.</returns>
        protected static byte[] ProtectConnectionString(string connStr, string word)
        {
            try
            {
                // LocalMachine scope lets any account on this machine decrypt, but only on this
                // machine; the entropy ties the blob to one instance identifier.
                return ProtectedData.Protect(Encoding.UTF8.GetBytes(connStr),
                    GetEntropy(word), DataProtectionScope.LocalMachine);
            }
            catch (Exception ex)
            {
                throw new RegistryManagerInvalidDataException("Не удалось зашифровать строку подключения к базе данных.", ex);
            }
        }

        /// <summary>
        /// Возвращает массив байтов, необходимый ля шифрования и расшифровывания.
        /// </summary>
        protected static byte[] GetEntropy(string identifier)
        {
            // Entropy is derived from the instance identifier, so renaming an instance makes its
            // stored connection string unreadable.
            string entropy = @"Instance identifier:" + identifier;
            return Encoding.UTF8.GetBytes(entropy);
        }

        protected static void SetDefaultValues(
            RegistryKey key,
            string displayName,
            string dbConnectionString,
            string uniqueIdentifier)
        {
            if (key == null)
                throw new RegistryManagerInvalidDataException(
                    "Сохранение настроек экземпляра. Не задан ключ реестра");

            // Сохраним в реестр имя сервиса
            key.SetValue(
                DssRegistryManager.DisplayNameKey,
                displayName,
                RegistryValueKind.String);

            key.SetValue(
                DbConnectionKey,
                ProtectConnectionString(dbConnectionString, uniqueIdentifier),
                RegistryValueKind.Binary);
        }

        /// <summary>
        /// Десереализует значения.
        /// </summary>
        protected override void InitInternal()
        {
            ConnectionString = GetConnectionString();
        }

        /// <summary>
        /// Сереализует значения.
        /// </summary>
        protected override void SaveInternal()
        {
            SetConnectionString(this.ConnectionString);
        }

        /// <summary>
        /// Сохраняет строку подключения к базе данных в реестре.
        /// </summary>
        /// <param name="connStr">Строка подкючения.</param>
        protected void SetConnectionString(string connStr)
        {
            RegistryEntry.SetValue(
                DbConnectionKey,
                ProtectConnectionString(connStr, this.InstanceUniqueId),
                RegistryValueKind.Binary);
        }

        /// <summary>
        /// Получает зашифрованную строку подключения к базе данных из реестра.
        /// </summary>
        /// <returns>Строка подключения.</returns>
        protected string GetConnectionString()
        {
            // A missing value defaults to an empty array, and a non-binary value becomes null
            // through the cast; both are reported as not set.
            byte[] connSettings = RegistryEntry.GetValue(DbConnectionKey, new byte[] { }) as byte[];
            byte[] connStrBytes;

            if (connSettings == null || connSettings.Length == 0)
            {
                // Read failures go into Errors and an empty string is returned instead of
                // throwing, so callers must check Errors.
                Errors.Add(new RegistryManagerInvalidDataException("Не задана стока подключения к Базе данных"));
                return string.Empty;
            }

            if (String.IsNullOrEmpty(InstanceUniqueId))
            {
                Errors.Add(new ArgumentNullException("IsntanceUniqueID", "Не задан уникальный идентификатор экземпляра."));
                return string.Empty;
            }

            try
            {
                connStrBytes = ProtectedData.Unprotect(
                    connSettings,
                    GetEntropy(this.InstanceUniqueId),
                    DataProtectionScope.LocalMachine);
            }
            catch (CryptographicException ex)
            {
                // Wrong entropy, another machine or corrupted data all end here as an
                // InvalidDataException in Errors.
                Errors.Add(new InvalidDataException("Ошибка чтения базовой конфиругации экземпляра", ex));
                return string.Empty;
            }

            return Encoding.UTF8.GetString(connStrBytes);
        }

        #endregion
    }
}
