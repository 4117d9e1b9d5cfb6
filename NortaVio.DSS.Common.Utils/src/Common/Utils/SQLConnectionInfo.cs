namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Параметры подключения экземпляра службы к SQL серверу и учётной записи, от имени которой служба работает с базой.
    /// </summary>
    public class SQLConnectionInfo
    {
        /// <summary>
        /// Тип учётной записи службы на SQL сервере.
        /// </summary>
        public enum ServiceAccountType
        {
            /// <summary>Определяется по режиму входа SQL сервера.</summary>
            Undefined,
            /// <summary>Учётная запись Windows.</summary>
            Windows,
            /// <summary>Учётная запись SQL сервера.</summary>
            SqlAccount,
            /// <summary>Встроенная проверка подлинности текущего пользователя.</summary>
            IntegratedSecurity
        }

        /// <summary>Имя SQL сервера.</summary>
        public string ServerName { get; set; }

        /// <summary>Имя базы данных.</summary>
        public string DatabaseName { get; set; }

        /// <summary>Тип учётной записи службы.</summary>
        public ServiceAccountType AccountType { get; set; }

        /// <summary>Учётная запись службы.</summary>
        public string ServiceAccountName { get; set; }

        /// <summary>Пароль учётной записи службы (для учётной записи SQL сервера).</summary>
        public string ServiceAccountPassword { get; set; }

        /// <summary>Учётная запись администратора SQL сервера, от имени которой выполняется настройка (пусто - текущий пользователь).</summary>
        public string AsUser { get; set; }

        /// <summary>Пароль учётной записи <see cref="AsUser"/>.</summary>
        public string AsUserPassword { get; set; }

        /// <summary>Не проверять параметры подключения.</summary>
        public bool SkipValidation { get; set; }

        /// <summary>Путь к файлу трассировки миграции базы данных.</summary>
        public string TraceLogPath { get; set; }

        /// <summary>Создать резервную копию базы данных перед обновлением.</summary>
        public bool CreateBackUp { get; set; }

        /// <summary>Перевести базу данных в монопольный режим на время обновления.</summary>
        public bool UseExclusiveAccessMode { get; set; }

        /// <summary>Начать с пустой базы данных.</summary>
        public bool BeginUseEmpty { get; set; }

        /// <summary>Не создавать вход на SQL сервере.</summary>
        public bool SkipCreateLogin { get; set; }

        /// <summary>Вернуть режим доступа к базе данных после ошибки.</summary>
        public bool RestoreAccessModeAfterError { get; set; }

        /// <summary>Использовать существующую базу данных.</summary>
        public bool UseExistingDB { get; set; }

        /// <summary>Пересчитать контрольные суммы базы данных.</summary>
        public bool RepairDatabaseChecksums { get; set; }
    }
}
