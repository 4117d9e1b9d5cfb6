/*
 * Base class for the product's PowerShell cmdlets. It seals the four PowerShell lifecycle methods
 * and runs the derived-class hooks inside them, adding setup, auditing and cleanup around each.
 * BeginProcessing checks administrator rights if the cmdlet type asks for them, builds a
 * LightInject service container from the factory type named by the assembly's
 * ManagerFactoryAttribute, opens a scope, and fills in SQL credentials from session variables, all
 * before the derived hook runs. Derived code resolves managers from that container through
 * GetManager. EndProcessing writes an audit record for verbs that change configuration, ends the
 * scope, runs the hook, and lets CleanUp dispose the container once. GetDynamicParameters adds a
 * DisplayName parameter, which later selects the service instance the container serves.
 */
namespace NortaVio.DSS.PowerShell.Common.CmdLets
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Management.Automation;
    using System.Reflection;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using Common;
    using NortaVio.DSS.Common;
    using NortaVio.DSS.Common.Cryptography;
    using NortaVio.DSS.Common.Notification.Enums;
    using NortaVio.DSS.Common.Notification.Interfaces;
    using NortaVio.DSS.Common.Notification.Managers;
    using NortaVio.DSS.Common.Notification.Notify.Messages;
    using NortaVio.DSS.Common.Security;
    using NortaVio.DSS.Common.Utils;
    using NortaVio.DSS.Common.Utils.Configuration;
    using NortaVio.DSS.Common.Utils.RegistryManagers;
    using NortaVio.DSS.PowerShell.Common;
    using NortaVio.DSS.PowerShell.Common.Notification.Messages;
    using LightInject;

    /// <summary>
    /// Базовый класс для команд PowerShell.
    /// </summary>
    /// <remarks>
    /// Параметры получаются из другой сборки с использованием атрибута <see cref="ManagerFactoryAttribute"/>.
    /// </remarks>
    public abstract class PSCmdletBase : PSCmdlet, IDynamicParameters
    {
        /// <summary>
        /// Фабрика менеджеров.
        /// </summary>
        private IServiceContainer factory;

        /// <summary>
        /// Область видимости менеджеров, действующая с начала работы командлета до его завершения.
        /// </summary>
        private Scope scope;

        /// <summary>
        /// Признак того, что метод CleanUp уже был вызван.
        /// </summary>
        private bool cleanedUp;

        /// <summary>
        /// Имя переменной сеанса с именем учётной записи SQL.
        /// </summary>
        private const string psPropNameDssAdmin = "DssAdmin";

        /// <summary>
        /// Имя переменной сеанса с паролем учётной записи SQL.
        /// </summary>
        private const string psPropNameDssAdminPwd = "DssAdminPwd";

        /// <summary>
        /// Имя учётной записи SQL для подключения к базе данных
        /// </summary>
        protected string dssAdminName = string.Empty;

        /// <summary>
        /// Пароль учётной записи SQL для подключения к базе данных
        /// </summary>
        protected string dssAdminPwd = string.Empty;

        /// <summary>
        /// Динамические параметры
        /// </summary>
        protected RuntimeDefinedParameter rtDisplayName = new RuntimeDefinedParameter();
        
        /// <summary>
        /// Признак необходимости анонимной фабрики менджеров
        /// </summary>
        protected virtual bool AnonymusServiceContainer { get; private set; } = false;

        /// <summary>
        /// Конфигурация команды
        /// </summary>
        protected virtual PsConfigurationType ConfigurationType => PsConfigurationType.Unspecified;

        /// <summary>
        /// Получает менеджер указанного типа или создает новый.
        /// </summary>
        /// <typeparam name="TManager">Тип менеджера</typeparam>
        /// <param name="serviceName">
        /// Собственное имя экземпляра, по которому можно будет запросить менеджер.
        /// </param>
        /// <returns>Экземпляр менеджера</returns>
        protected TManager GetManager<TManager>(string serviceName = null) where TManager : class
        {
            // A null serviceName resolves the unnamed registration of TManager, and any other
            // value resolves the registration under that name. Both need the container built by
            // EnsureServiceContainer, so a call after CleanUp has disposed and cleared the field
            // also ends in the catch below.
            try
            {
                if (serviceName == null)
                {
                    return this.factory.GetInstance<TManager>();
                }

                return this.factory.GetInstance<TManager>(serviceName);
            }
            catch (Exception exception)
            {
                // Every failure, whatever its type, is rethrown as CustomFatalException with the
                // manager type name and the service name (or a not-set marker), and the original
                // exception is kept as the inner one.
                throw new CustomFatalException(
                    "Не удалось получить или создать менеджер типа " +
                    typeof(TManager).Name + ". Имя сервиса: " + (serviceName ?? "не задано") + ". " +
                    "Подробности во вложенном исключении.", 
                    exception);
            }
        }

        /// <summary>
        /// Отображаемое имя, заданное в параметрах командлета.
        /// </summary>
        protected string DisplayName
        {
            get
            {
                // Null when the dynamic DisplayName parameter was not supplied and also when its
                // value is not a string; EnsureServiceContainer passes this value to
                // GetServiceContainerForInstance to choose the instance.
                return this.rtDisplayName.IsSet ? this.rtDisplayName.Value as string : null;
            }
        }

        /// <summary>
        /// Вызывается при получении команды.
        /// </summary>
        protected virtual void BeginProcessingOverride()
        {
        }

        /// <summary>
        /// Вызывается при получении команды.
        /// </summary>
        protected sealed override void BeginProcessing()
        {
            try
            {
                // The order matters. Rights are checked before any container is built, the
                // container must exist before a scope is opened on it, and
                // FetchUserSqlConnectionString resolves from that container, so the derived hook
                // runs last with everything ready.
                this.CheckAdministratorPermissions();
                this.EnsureServiceContainer();
                this.scope = this.factory.BeginScope();
                this.FetchUserSqlConnectionString();
                this.BeginProcessingOverride();
            }
            catch (Exception ex)
            {
                // Exceptions that Utility.IsFatal reports as fatal skip CleanUp; all others
                // release the scope and container first. Both kinds are rethrown unchanged.
                if (!Utility.IsFatal(ex))
                {
                    this.CleanUp();
                }

                throw;
            }
        }

        /// <summary>
        /// Вызывается для каждой записи конвейера.
        /// </summary>
        protected virtual void ProcessRecordOverride()
        {
        }

        /// <summary>
        /// Вызывается для каждой записи конвейера.
        /// </summary>
        protected sealed override void ProcessRecord()
        {
            try
            {
                // The hook runs once per pipeline record. A non-fatal failure in any record
                // releases the scope and container before the exception leaves the cmdlet, using
                // the same fatal-exception rule as BeginProcessing.
                this.ProcessRecordOverride();
            }
            catch (Exception ex)
            {
                if (!Utility.IsFatal(ex))
                {
                    this.CleanUp();
                }

                throw;
            }
        }

        /// <summary>
        /// Вызывается после окончательной обработки записей, передаваемых через конвейер.
        /// </summary>
        protected virtual void EndProcessingOverride()
        {
        }

        /// <summary>
        /// Вызывается после окончательной обработки записей, передаваемых через конвейер.
        /// </summary>
        protected virtual void OnConfigurationChanged()
        {
            // Reads the CmdletAttribute of the concrete cmdlet type, searching base classes too.
            // Its verb decides whether an audit record is written and which verb text it carries.
            var attr = (CmdletAttribute)this.GetType().GetCustomAttribute(typeof(CmdletAttribute), true);
            // Get, Test and Restart are compared case-insensitively and write no audit record; any
            // other verb, for example Set or Add, does.
            if (string.Compare(attr.VerbName, "Get", StringComparison.OrdinalIgnoreCase) != 0 && 
                string.Compare(attr.VerbName, "Test", StringComparison.OrdinalIgnoreCase) != 0 && 
                string.Compare(attr.VerbName, "Restart", StringComparison.OrdinalIgnoreCase) != 0)
            {
                // Set when either dictionary lookup fails. The record is still written with a
                // placeholder, and the method then throws an ArgumentException.
                var isFoundedInDictionaries = false;
                var mgr = this.GetManager<NotificationManagerFactory>().GetManager();

                string eventText;
                // Uses the ConfigurationType the derived class overrides. A type missing from
                // ConfigTypeToTextDictionary yields a placeholder text that names the verb.
                if (!Constants.ConfigTypeToTextDictionary.TryGetValue(this.ConfigurationType, out eventText))
                {
                    eventText = $"<Неизвестный тип конфигурации - {attr.VerbName}>";
                    isFoundedInDictionaries = true;
                }

                // Each bound parameter becomes one fragment, with its value formatted by string
                // interpolation; for example, -EventID 5 yields "Параметр: [EventID], Значение:
                // [5];".
                var summaryParametersList = (from KeyValuePair<string, object> x in this.MyInvocation.BoundParameters
                                             select $"Параметр: [{x.Key}], " +
                                                    $"Значение: [{x.Value}];").ToList();

                var parsedParameterDescription = string.Empty;

                // Fragments are joined with no separator, so a command with no bound parameters
                // gives an empty description.
                for (var parameterIndex = 0; parameterIndex < summaryParametersList.Count; parameterIndex++)
                {
                    parsedParameterDescription += summaryParametersList[parameterIndex];
                }

                // Rebuilds the command name from the attribute; verb Set and noun X give "Set-X".
                var parsedCmdLet = attr.VerbName + "-" + attr.NounName;

                string eventParamsSet;
                // This verb lookup is case-sensitive because the dictionary uses the default
                // string comparer, unlike the case-insensitive exclusion check above.
                if (!Constants.VerbToEventTextDictionary.TryGetValue(attr.VerbName, out eventParamsSet))
                {
                    eventParamsSet = $"<Неизвестный глагол - {attr.VerbName}>";
                    isFoundedInDictionaries = true;
                }

                // The audit message carries the configuration text, the verb text, the command
                // name and the parameter description, in that order.
                var eventMsg = new GenericPowershellMessage(eventText, eventParamsSet, parsedCmdLet, parsedParameterDescription);

                // Сперва пишем аудит
                mgr.Notify(eventMsg);

                // Thrown only after Notify, so an unrecognised verb or configuration type still
                // leaves an audit record. EndProcessing turns this exception into a warning.
                if (isFoundedInDictionaries)
                {
                    throw new ArgumentException("Сообщение аудита записано, но действие или тип конфигурации не распознаны: " + 
                        eventParamsSet + " " + eventText);
                }
            }
        }

        /// <summary>
        /// Вызывается после окончательной обработки записей, передаваемых через конвейер.
        /// </summary>
        protected sealed override void EndProcessing()
        {
            try
            {
                // попытка записать аудит
                try
                {
                    // Auditing runs first, while the scope is still open and GetManager can still
                    // resolve the notification manager.
                    this.OnConfigurationChanged();
                }
                catch (Exception ex)
                {
                    // Each exception in the inner-exception chain adds its message followed by an
                    // end-of-exception marker line, outermost first. A failure that wraps one
                    // inner exception therefore yields two marked blocks.
                    var msg = new StringBuilder();
                    msg.AppendFormat("{0}{1}--Конец исключения--{1}", ex.Message, Environment.NewLine);
                    for (var exception = ex.InnerException; exception != null; exception = exception.InnerException)
                    {
                        msg.AppendFormat("{0}{1}--Конец исключения--{1}", exception.Message, Environment.NewLine);
                    }

                    // An audit failure only produces a warning, so EndProcessing still goes on to
                    // end the scope and run the derived hook.
                    this.WriteWarning("Не удалось создать запись аудита об изменении конфигурации. Подробности: " +
                        string.Format("{0}{1}", Environment.NewLine, msg));
                }

                // The scope is ended only if BeginProcessing got far enough to open it.
                if (this.factory != null && this.scope != null)
                {
                    this.factory.EndCurrentScope();
                }
                
                // The derived hook runs after the audit record has been written and the scope has
                // been ended.
                this.EndProcessingOverride();
            }
            finally
            {
                // CleanUp runs even if the audit, the scope end or the hook throws, so the
                // container is always released.
                this.CleanUp();
            }
        }

        /// <summary>
        /// Вызывается при принудительном завершении обработки. 
        /// Используется для отработки блокирующих вызовов.
        /// </summary>
        protected virtual void StopProcessingOverride()
        {
        }

        /// <summary>
        /// Вызывается при принудительном завершении обработки. 
        /// Используется для отработки блокирующих вызовов.
        /// </summary>
        protected sealed override void StopProcessing()
        {
            try
            {
                // The container is disposed afterwards even if the hook throws.
                this.StopProcessingOverride();
            }
            finally
            {
                this.CleanUp();
            }
        }

        /// <summary>
        /// Hook for derived cleanup. CleanUp calls it at most once per cmdlet instance, after the
        /// scope has ended but before the container is disposed and cleared.
        /// </summary>
        protected virtual void CleanUpOverride()
        {
        }

        /// <summary>
        /// Освобождает ресурсы командлета.
        /// </summary>
        private void CleanUp()
        {
            // The cleanedUp flag makes CleanUp idempotent, because the error paths of
            // BeginProcessing and ProcessRecord, as well as EndProcessing and StopProcessing, can
            // each call it.
            if (this.cleanedUp)
            {
                return;
            }

            try
            {
                if (this.scope != null)
                {
                    // Clearing scope keeps this branch from ending the scope a second time.
                    this.factory.EndCurrentScope();
                    this.scope = null;
                }

                this.CleanUpOverride();
            }
            finally
            {
                // Set in finally, so a throwing CleanUpOverride still marks cleanup as done and
                // the container is still disposed; later calls return at once.
                this.cleanedUp = true;

                if (this.factory != null)
                {
                    this.factory.Dispose();
                    this.factory = null;
                }
            }
        }

        /// <summary>
        /// Создаёт фабрику менеджеров.
        /// </summary>
        private void EnsureServiceContainer()
        {
            // An existing container is reused. GetDynamicParameters disposes its own container and
            // clears this field, so BeginProcessing builds a fresh one that uses the bound
            // DisplayName.
            if (this.factory != null)
            {
                return;
            }

            // определяем тип фабрики менеджеров по атрибуту
            object[] attributes = this.GetType().Assembly.GetCustomAttributes(typeof(ManagerFactoryAttribute), false);
            // The attribute is read from the assembly of the concrete cmdlet type, not from this
            // base assembly, and exactly one must be present.
            if (attributes == null || attributes.Length == 0)
            {
                throw new FileNotFoundException(
                    string.Format("Сборка {0} не содержит атрибута {1}. ", this.GetType().Assembly, typeof(ManagerFactoryAttribute).Name) + 
                    "Создание фабрики менеджеров невозможно.");
            }

            if (attributes.Length > 1)
            {
                throw new FileNotFoundException(
                    string.Format("Сборка {0} содержит более одного атрибута {1}. ", this.GetType().Assembly, typeof(ManagerFactoryAttribute).Name) + 
                    "Создание фабрики менеджеров невозможно.");
            }

            // The named type must be a class derived from PSManagerFactoryBase and must have a
            // parameterless constructor of any visibility, which is invoked with no arguments.
            Type type = (attributes[0] as ManagerFactoryAttribute).ManagerFactoryType;
            if (!type.IsClass)
            {
                throw new InvalidOperationException("Тип фабрики классов " + type.Name + " не является классом.");
            }

            if (!typeof(PSManagerFactoryBase).IsAssignableFrom(type))
            {
                throw new InvalidOperationException(
                    "Тип фабрики классов " + type.Name + " не реализует интерфейс " + typeof(PSManagerFactoryBase).Name + ".");
            }

            // создаём экземпляр фабики
            ConstructorInfo ctor = type.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

            if (ctor == null)
            {
                throw new FileNotFoundException(
                    "Тип фабрики классов " + type.Name + " не имеет конструктора принимающего один параметр типа String.");
            }

            PSManagerFactoryBase factory = (PSManagerFactoryBase)ctor.Invoke(Type.EmptyTypes);

            // In anonymous mode, used during dynamic-parameter discovery, the anonymous container
            // is taken directly.
            if (this.AnonymusServiceContainer)
            {
                this.factory = factory.GetAnonymusServiceContainer();
            }
            else
            {
                // Otherwise an anonymous container is built first, only to resolve
                // DssRegistryManager and check that at least one instance of its ApplicationType
                // exists. It is then disposed and replaced by the container for the instance named
                // by DisplayName, which is null when not given.
                this.factory = factory.GetAnonymusServiceContainer();
                var mgr = this.GetManager<DssRegistryManager>();

                if (DssRegistryManager.GetInstanceCount(mgr.ApplicationType) == 0)
                {
                    throw new InvalidOperationException(
                        $"Экземпляр сервиса {mgr.ApplicationType} ещё не создан.");
                }

                this.factory.Dispose();
                this.factory = factory.GetServiceContainerForInstance(this.DisplayName);
            }

            // Errors collected by the factory object become warnings, not exceptions, so building
            // the container still succeeds.
            if (factory.HasErrors)
            {
                foreach (var error in factory.Errors)
                {
                    this.WriteWarning(error.Message);
                }
            }
        }

        /// <summary>
        /// Проверяет наличие прав администратора.
        /// </summary>
        /// <exception cref="PSSecurityException">Доступ запрещен</exception>
        protected void CheckAdministratorPermissions()
        {
            // Only cmdlet types marked with AdministratorPermissionAttribute, directly or through
            // a base class, are checked. Both conditions must then hold: membership in the
            // administrators group and an elevated PowerShell process.
            if (!this.GetType().IsDefined(typeof(AdministratorPermissionAttribute), true))
            {
                return;
            }

            if (!AdminPermissionsHelper.IsUserInAdminGroup())
            {
                throw new PSSecurityException("Пользователь должен принадлежать группе администраторов для выполнения данного командлета.");
            }

            if (!AdminPermissionsHelper.IsRunAsAdmin())
            {
                throw new PSSecurityException("Запустите PowerShell от имени администратора для выполнения данного командлета.");
            }
        }

        /// <summary>
        /// Метод проверяет является ли sql сервер удаленным и запрашивает имя и пароль
        /// </summary>
        private void FetchUserSqlConnectionString()
        {
            // Nothing is done when the container has no SqlConnectionStringBuilder.
            SqlConnectionStringBuilder connectionStringBuilder = this.factory.TryGetInstance<SqlConnectionStringBuilder>();

            if (connectionStringBuilder == null)
            {
                return;
            }

            // The SQL account name comes from the DssAdmin session variable; a missing variable or
            // a non-string value counts as empty.
            this.dssAdminName = this.SessionState.PSVariable.GetValue(psPropNameDssAdmin, string.Empty) as string;

            // Without a name, integrated Windows authentication is left as it is, but a builder
            // set up for SQL authentication could not connect, so this fails early.
            if (string.IsNullOrEmpty(this.dssAdminName))
            {
                if (connectionStringBuilder.IntegratedSecurity == false)
                {
                    throw new InvalidOperationException(
                        "При подключении к SQL-серверу используется SQL-аутентификация. Для подключения Администратора DSS " +
                        "к базе данных необходимо задать имя и пароль учётной записи SQL. Задайте их через переменные [DssAdmin] и [DssAdminPwd].");
                }

                return;
            }

            this.dssAdminPwd = this.SessionState.PSVariable.GetValue(psPropNameDssAdminPwd, string.Empty) as string;

            // A name without a password in DssAdminPwd is an error, rather than an attempt to
            // connect with an empty password.
            if (string.IsNullOrEmpty(dssAdminPwd))
            {
                throw new InvalidOperationException(
                    "Не удалось сформировать строку подключения к базе данных для Администратора DSS. Указано имя " +
                    "учётной записи на SQL-сервере (переменная DssAdmin), но не задан пароль учётной записи." +
                    "Задайте пароль через переменную [DssAdminPwd].");
            }

            // With both values present, the builder is switched to SQL authentication with them,
            // even if it was set for integrated security.
            connectionStringBuilder.IntegratedSecurity = false;
            connectionStringBuilder.UserID = dssAdminName;
            connectionStringBuilder.Password = dssAdminPwd;
        }

        /// <summary>
        /// Опрашивает команду на наличие динамических параметров
        /// </summary>
        /// <returns>Возвращает словарь динамических параметров</returns>
        public virtual object GetDynamicParameters()
        {
            // PowerShell asks for dynamic parameters before BeginProcessing, so anonymous mode is
            // forced here to build a container that needs no chosen instance. The previous value
            // is restored in finally.
            var oldAnonymous = AnonymusServiceContainer;

            try
            {
                AnonymusServiceContainer = true;
                EnsureServiceContainer();

                RuntimeDefinedParameterDictionary rtParameters = new RuntimeDefinedParameterDictionary();

                rtDisplayName.Name = "DisplayName";
                rtDisplayName.ParameterType = typeof(string);

                var paramAttr = new ParameterAttribute
                {
                    Mandatory = false,
                    HelpMessage = "Имя экземпляра службы"
                };

                rtDisplayName.Attributes.Add(paramAttr);
                rtDisplayName.Attributes.Add(new ValidateNotNullOrEmptyAttribute());

                // The allowed values are the display names of the registered instances of the
                // registry manager's ApplicationType, matched case-insensitively;
                // ValidateNotNullOrEmpty rejects an empty value.
                var displayNameValidateSet = new ValidateSetAttribute(DssRegistryManager.GetInstancesDisplayName(
                    this.GetManager<DssRegistryManager>().ApplicationType).ToArray()) { IgnoreCase = true };
                rtDisplayName.Attributes.Add(displayNameValidateSet);

                // rtDisplayName is the same field that DisplayName reads, so the value PowerShell
                // binds here is what DisplayName later returns.
                rtParameters.Add("DisplayName", rtDisplayName);
                return rtParameters;
            }
            catch
            {
                // Any failure, such as a missing ManagerFactoryAttribute, means there are no
                // dynamic parameters: null is returned and DisplayName cannot be supplied.
                return null;
            }
            finally
            {
                AnonymusServiceContainer = oldAnonymous;
                // The temporary container is always disposed and cleared, so
                // EnsureServiceContainer in BeginProcessing builds a new one.
                if (factory != null)
                {
                    this.factory.Dispose();
                    this.factory = null;
                }
            }
        }
    } // конец PSCmdletBase
}
