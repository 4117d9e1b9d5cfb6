using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using NortaVio.DSS.Common.Cryptography.Data;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Cryptography.Managers;
using NortaVio.DSS.Common.Utils.RegistryManagers;
using NortaVio.DSS.PowerShell.Common.Objects;
using Microsoft.Win32;
using Microsoft.Web.Administration;
using System.Text;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// Команды для работы с криптопровайдерами
    /// </summary>
    public class NortaVioviderBaseCmd : PSCmdletBase
    {
        /// <summary>
        /// Тип конфигурации
        /// </summary>
        protected override PsConfigurationType ConfigurationType
        { 
            get { return PsConfigurationType.NortaViovider; } 
        }

        /// <summary>
        /// Менеджер криптопровайдеров
        /// </summary>
        protected DssNortaVioviderManager NortaVioviderManager
        { 
            get { return providerMgr; } 
        }

        /// <summary>
        /// Вызывается перед Process
        /// </summary>
        sealed protected override void BeginProcessingOverride()
        {
            // The manager is resolved once before record processing. Every derived command relies
            // on it being set before ProcessRecordOverride runs.
            providerMgr = GetManager<DssNortaVioviderManager>();
        }

        /// <summary>
        /// Конвертирует локальный объект описания КП в DTO
        /// </summary>
        protected NortaVio.DSS.PowerShell.Common.Objects.NortaViovider ConvertNortaVioviderOjectToDTO(NortaVioviderDescription cpDesc)
        {
            if (cpDesc == null)
            {
                throw new ArgumentNullException("cpDesc");
            }

            var result = new NortaVio.DSS.PowerShell.Common.Objects.NortaViovider()
            {
                GroupID = cpDesc.GroupID,
                ID = cpDesc.ID,
                IsEnabled = cpDesc.IsEnabled,
                Name = cpDesc.Name,
                Settings = cpDesc.Settings,
                Type = cpDesc.Type,
                TypeDescription = ConvertNortaVioviderOjectToDTO(cpDesc.TypeDescription),
                AdditionalInfo = GetNortaVioviderAdditionalInfo(cpDesc.Settings)
            };

            return result;
        }

        /// <summary>
        /// Получить дополнительную информацию по КП
        /// </summary>
        protected string GetNortaVioviderAdditionalInfo(IReadOnlyDictionary<NortaVioviderParam, string> settings)
        {
            // Missing settings produce an empty string, not an error.
            if (settings == null)
            {
                return string.Empty;
            }

            var sbResult = new StringBuilder();

            string sEndDate;
            if (settings.TryGetValue(NortaVioviderParam.END_DATE, out sEndDate))
            {
                DateTime dtEndDate;
                if (!DateTime.TryParse(sEndDate, out dtEndDate))
                {
                    // An unparsable end date replaces the whole report with this message. Nothing
                    // else is appended in that case.
                    return String.Format("Не удалось разобрать значение для срока действия закрытого ключа: [{0}].", sEndDate);
                }

                if (dtEndDate < DateTime.Now)
                {
                    sbResult.AppendLine(String.Format("Истек срок действия закрытого ключа. Ключ был действителен до [{0}].", dtEndDate.ToString()));
                }

                string sUserKeyValidityDays;
                if (settings.TryGetValue(NortaVioviderParam.USER_KEY_VALIDITY_DAYS, out sUserKeyValidityDays))
                {
                    int usKeyValidityDays;
                    if (int.TryParse(sUserKeyValidityDays, out usKeyValidityDays))
                    {
                        // The read-only window starts the stored number of months before the end
                        // date. For example, with an end date of 2030-01-01 and a value of 15, the
                        // window starts at 2028-10-01.
                        if (dtEndDate.AddMonths((-1) * usKeyValidityDays) < DateTime.Now)
                        {
                            sbResult.AppendLine("Криптопровайдер в режиме Read-Only. Создание новых ключей пользователей запрещено.");
                        }
                    }
                    else
                    {
                        sbResult.AppendLine(String.Format("Не удалось разобрать значение срока действия ключей пользователей: [{0}].", sUserKeyValidityDays));
                    }

                    // This line is appended whenever the user key setting exists, even if
                    // read-only or a parse failure was reported just above.
                    sbResult.AppendLine("Криптопровайдер может быть использован для создания и использования ключей пользователей.");
                }
            }

            return sbResult.ToString();
        }

        /// <summary>
        /// Конвертирует локальный объект описания типа КП в DTO
        /// </summary>
        protected NortaVio.DSS.PowerShell.Common.Objects.NortaVioviderType ConvertNortaVioviderOjectToDTO(NortaVioviderTypeDescription cpTypeDesc)
        {
            if (cpTypeDesc == null)
            {
                throw new ArgumentNullException("cpTypeDesc");
            }

            var result = new NortaVio.DSS.PowerShell.Common.Objects.NortaVioviderType()
            {
                ID = cpTypeDesc.ID,
                AssemblyName = cpTypeDesc.AssemblyName,
                Description = cpTypeDesc.Description,
                TypeName = cpTypeDesc.TypeName
            };

            return result;
        }

        /// <summary>
        /// Предоставляет доступ приложению (для корректного удаления сайта в будущем, а также для безопасного доступа к ключу текущим пользователем)
        /// </summary>
        protected void GrantAccessToMasterKey(NortaVioviderDescription cpDesc)
        {
            // Access is granted only for these exact provider names. For every other provider this
            // method does nothing.
            if (cpDesc.Name == "NortaVio GOST R 34.10-2001 Cryptographic Service Provider" ||
                cpDesc.Name == "NortaVio GOST R 34.10-2012 Cryptographic Service Provider" ||
                cpDesc.Name == "NortaVio GOST R 34.10-2012 Strong Cryptographic Service Provider")
            {
                // Внимание!!! Тут есть потенциальная уязвимость!!! Однако, в рамках данного скрипта - она такой и будет.
                // Проблема в том, что мы не можем гарантированно проверить, что доступ к контейнеру пользователями создан
                // именно для текущего сайта.
                // Для решения данной проблемы требуется БД. Опираясь на интерфейсы бекенда БД - это не представляется возможным
                // (т.к. они специализированы для пула, и не несут в себе никакой иной информации).
                // Потому - то, что мы не можем понять, какому конкретно сайту принадлежит генерируемый ключ - он не только будет выдан
                // неизвестному пулу в напрямую, но и фактически всем пулам, если предварительно выдать права на папку "NortaVio".
                // С одной стороны - потенциальная уязвимость ( есть подозрения, что крипто-мастер разрешает экспорт ключа ). 
                // С другой стороны - данный вариант является более дешевым для разработки (не нужно использовать интерфейсы сопровождения БД),
                // а также менее подверженным к ошибкам и не требует решения вспомогательных задач: расширение БД, создание регионального хранилища
                // шифрованных мастер-ключей в БД итп задач.
                try
                {
                    if (cpDesc.Settings.ContainsKey(NortaVioviderParam.KEY_CONTAINER_NAME) == false)
                    {
                        // Может быть и так!
                        return;
                    }

                    // Выдаем права текущему пулу - так мы можем использовать контейнер без Administrator-привилегии.
                    GrantAccessToKey(cpDesc.Settings[NortaVioviderParam.KEY_CONTAINER_NAME]);
                }
                catch (Exception exc)
                {
                    // The provider stays registered when this is thrown. Callers decide whether
                    // the failure is fatal or only a warning.
                    throw new InvalidOperationException("Крипто-провайдер [" + cpDesc.ID.ToString() + "] успешно создан, но не удалось выдать права на закрытый ключ. Подробности во вложенном исключении.", exc);
                }
            }
        }

        private void GrantAccessToKey(string masterKeyContainerName)
        {
            if (string.IsNullOrEmpty(masterKeyContainerName))
            {
                throw new ArgumentException("Имя контейнера с мастер ключом не задано.");
            }

            var rManager = GetManager<DssRegistryManager>();

            // The registry prefix is stripped from the container name so that the name becomes a
            // subkey under the 32-bit view of HKLM.
            var cryptoSoftKey = String.Format("SOFTWARE\\Wow6432Node\\NortaVio\\Settings\\Keys\\{0}", masterKeyContainerName.Replace(@"\\.\registry\", ""));
            // OpenSubKey returns null for a missing key. That null surfaces later as an exception
            // inside the try block of the caller.
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(cryptoSoftKey, RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                // Тут возможно раделение на ключи. Однако, на текущий момент Web, приложение, работают под одним пулом, являющимся статическим.
                var appPoolName = string.Empty;
                using (var sm = new ServerManager())
                {
                    Application targetApp = null;
                    // SiteId must parse as an int, otherwise a FormatException is thrown before
                    // IIS is queried.
                    long sIdLong = int.Parse(rManager.SiteId);
                    foreach (var site in sm.Sites)
                    {
                        if (site.Id != sIdLong)
                        {
                            continue;
                        }

                        // The application path is built as "/" followed by the configured
                        // application name. Only the first site with a matching id is used.
                        targetApp = site.Applications[String.Format("/{0}", rManager.ApplicationName)];
                        break;
                    }

                    if (targetApp == null)
                    {
                        throw new NullReferenceException(string.Format("Не удалось найте веб-сайт (ID={0}) либо приложение {1}", 
                            rManager.SiteId, 
                            rManager.ApplicationName));
                    }

                    // The account is the virtual app pool identity in the form IIS AppPool\<pool
                    // name>.
                    appPoolName = String.Format("IIS AppPool\\{0}", targetApp.ApplicationPoolName);
                }

                // Получаем параметры безопасности для ключа:
                var aclk = k.GetAccessControl();

                // Добавляем правило:
                var newRule = new RegistryAccessRule(appPoolName, 
                    RegistryRights.FullControl, 
                    InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, 
                    PropagationFlags.None, 
                    AccessControlType.Allow);
                aclk.AddAccessRule(newRule);

                // Устанавливаем обновленные параметры безопасности для ключа.
                k.SetAccessControl(aclk);
                WriteVerbose("Права на ключ [" + masterKeyContainerName + "] назначены.");
            }
        }

        private DssNortaVioviderManager providerMgr;
    }
}
