/*
 * Base for cmdlets that register a new crypto provider. A derived class supplies the accepted type
 * IDs and maps a type ID to a database ID. This class turns the command-line values into a
 * settings dictionary and hands it to the provider manager. TypeId is not a static property: it is
 * a runtime parameter built in GetDynamicParameters, so PowerShell can limit it to the derived
 * class's IDs, and the TypeId property reads it back from the shared rtNortaVioviderType field.
 * ProcessRecordOverride checks the type, builds the settings, registers the provider and writes
 * the result to the pipeline. Only after that does it grant access to the master key container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.NortaViovider
{
    /// <summary>
    /// базовый класс для командлетов добавления криптопровайдеров
    /// </summary>
    [AdministratorPermission()]
    public abstract class AddNortaVioviderBaseCmd : NortaVioviderBaseCmd
    {
        /// <summary>
        /// Возвращает идентификаторы типов крипто-провайдеров, поддерживаемых данным командлетом
        /// </summary>
        protected abstract List<string> GetNortaVioviderTypeIds();

        /// <summary>
        /// Конвертирует идентификатор типа крипто-провайдера в его идентификатор в БД
        /// </summary>
        protected abstract int ConvertNortaVioviderTypeIdToDbId(string typeId);

        /// <summary>
        /// Идентификатор типа крипто-провайдера
        /// (RuntimeDefinedParameter нельзя использовать с HelpMessage).
        /// </summary>
        public string TypeId
        {
            // IsSet is false until PowerShell binds -TypeId, and in that case the getter returns
            // null rather than whatever Value holds.
            get
            {
                // Динамический параметр обеспечивает только проверку на Null и пустую строку.
                if (rtNortaVioviderType.IsSet == false)
                {
                    return null;
                }

                return rtNortaVioviderType.Value as String;
            }
        }

        /// <summary>
        /// Имя крипто-провайдера
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Отображаемое имя крипто-провайдера")]
        [Alias("n")]
        [ValidateNotNullOrEmpty]
        public string ProviderName { get; set; }

        /// <summary>
        /// Тип криптопровайдера
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Тип крипто-провайдера")]
        [Alias("p")]
        [ValidateRange(0, int.MaxValue)]
        public int ProviderType { get; set; }

        /// <summary>
        /// Время жизни (в месяцах) мастер-ключа для криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Время жизни мастер-ключа (в месяцах)")]
        [Alias("v")]
        [ValidateNotNullOrEmpty]
        [ValidateRange(1, 60)]
        public int MasterKeyLifetime
        {
            // The backing field keeps its default of 36 when -v is omitted; ValidateRange rejects
            // bound values outside 1 to 60.
            get { return masterKeyLifetime; }
            set { masterKeyLifetime = value; }
        }

        /// <summary>
        /// Время жизни (в месяцах) закрытого ключа (контейнера) пользователя
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Время жизни пользовательских ключей (в месяцах)")]
        [Alias("i")]
        [ValidateNotNullOrEmpty]
        [ValidateRange(1, 15)]
        public int UsersKeysLifetime
        {
            get { return usersKeysLifetime; }
            set { usersKeysLifetime = value; }
        }

        /// <summary>
        /// Имя контейнера с мастер-ключом
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Задать имя контейнера с мастер-ключем")]
        [Alias("m")]
        [ValidateNotNullOrEmpty]
        public string MasterKeyName { get; set; }

        /// <summary>
        /// Описание, которое задали для криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Описание криптопровайдера для отображения в UI")]
        [Alias("d")]
        [ValidateNotNullOrEmpty]
        public string Description { get; set; }

        /// <summary>
        /// Размер (в битах) ключа Lite-провайдера
        /// </summary>
        /// <remarks>
        /// Для Lite-провайдера доступны значения параметра: 256, 512 и 1024.
        /// </remarks>
        [Parameter(Mandatory = false, HelpMessage = "Длина ключа Lite-провайдера")]
        [Alias("k")]
        [ValidateNotNull]
        public int KeyLength { get; set; }

        /// <summary>
        /// Список алгоритмов хэширования Lite-провайдера
        /// </summary>
        /// <remarks>
        /// Для Lite-провайдера доступны значения параметра: GOST3411, GOST3411_2012_256, GOST3411_2012_512 и MD5, 
        /// а также сочетания хэш-алгоритмов: GOST3411;MD5
        /// </remarks>
        [Parameter(Mandatory = false, HelpMessage = "Список алгоритмов хэширования для Lite-провайдера")]
        [Alias("h")]
        [ValidateNotNull]
        public List<string> HashAlgorithms { get; set; }

        /// <summary>
        /// Порядок отображения криптопровайдера
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Порядок отображения")]
        [ValidateRange(0, int.MaxValue)]
        public int? Order { get; set; }

        /// <summary>
        /// Пометить ключ как экспортируемый
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Пометить ключ как экспортируемый")]
        public SwitchParameter Exportable { get; set; }

        /// <summary>
        /// Обработка командлета
        /// </summary>
        protected override void ProcessRecordOverride()
        {
            // The derived class maps the text ID to a database ID, and the manager must also know
            // that type; otherwise the command stops before any setting is built.
            var cpId = ConvertNortaVioviderTypeIdToDbId(TypeId);
            if (NortaVioviderManager.NortaVioviderTypes.Any(x => x.ID == cpId) == false)
            {
                throw new InvalidOperationException($"Тип крипто-провайдера с идентификатором [{TypeId}] не найден.");
            }

            IDictionary<NortaVioviderParam, string> cpSettings = new Dictionary<NortaVioviderParam, String>();

            DateTime dtBegin = DateTime.Now;
            // END_DATE is the master key's expiry: with the default 36 months it lies three years
            // after now. AddMonths moves a day that does not exist in the target month to that
            // month's last day.
            DateTime dtEnd = dtBegin.AddMonths(MasterKeyLifetime);
            // Both dates are stored with current-culture ToString, and
            // GetNortaVioviderAdditionalInfo later parses END_DATE with DateTime.TryParse, so both
            // sides depend on the current culture.
            cpSettings.Add(NortaVioviderParam.BEGIN_DATE, dtBegin.ToString());
            cpSettings.Add(NortaVioviderParam.END_DATE, dtEnd.ToString());

            if (string.IsNullOrEmpty(MasterKeyName) == false)
            {
                cpSettings.Add(NortaVioviderParam.KEY_CONTAINER_NAME, MasterKeyName);
            }

            // KeyLength 0 is the int default, so -k 0 and an omitted -k both leave KEY_LENGTH out.
            if (KeyLength != 0)
            {
                cpSettings.Add(NortaVioviderParam.KEY_LENGTH, KeyLength.ToString());
            }

            if (HashAlgorithms != null && HashAlgorithms.Count > 0)
            {
                // Values are joined with ';', so GOST3411 and MD5 become "GOST3411;MD5", the
                // combined form the HashAlgorithms remarks describe.
                cpSettings.Add(NortaVioviderParam.HASH_ALGORITHM, String.Join(";", HashAlgorithms));
            }

            if (string.IsNullOrEmpty(Description) == false)
            {
                cpSettings.Add(NortaVioviderParam.DESCRIPTION, Description);
            }

            // Always stored, with 15 if -i is omitted. GetNortaVioviderAdditionalInfo subtracts
            // this many months from END_DATE to find when the provider turns read-only; with 36
            // and 15 that happens 21 months after creation.
            cpSettings.Add(NortaVioviderParam.USER_KEY_VALIDITY_DAYS, UsersKeysLifetime.ToString());

            if (Order != null)
            {
                // Order is nullable, so 0 is stored as a real order and only an omitted -Order
                // leaves the key out.
                cpSettings.Add(NortaVioviderParam.ORDER, Order.Value.ToString());
            }

            // KEY_EXPORTABLE is always written. It is "True" only for -Exportable or
            // -Exportable:$true, and "False" for -Exportable:$false or no switch.
            if (Exportable.IsPresent)
            {
                cpSettings.Add(NortaVioviderParam.KEY_EXPORTABLE, Exportable.ToBool().ToString());
            }
            else
            {
                cpSettings.Add(NortaVioviderParam.KEY_EXPORTABLE, false.ToString());
            }

            // First cannot fail here because the Any check above already found the type; the
            // returned Guid identifies the new provider.
            var cpGuid = NortaVioviderManager.RegisterNortaViovider(ProviderName, ProviderType, cpSettings, NortaVioviderManager.NortaVioviderTypes.First(x => x.ID == cpId));
            var cpDesc = NortaVioviderManager[cpGuid];
            // The output is written before key access is granted, so if GrantAccessToMasterKey
            // throws, the provider is already registered and already on the pipeline. That method
            // acts only for three fixed provider names that have a KEY_CONTAINER_NAME setting.
            WriteObject(ConvertNortaVioviderOjectToDTO(cpDesc));

            // Тут может выскочить исключение вормата InvalidOperationException - наследники должны ловить исключения и пр-допустимым образом обработать.
            GrantAccessToMasterKey(cpDesc);
        }

        /// <summary>
        /// Динамические параметры
        /// </summary>
        public override object GetDynamicParameters()
        {
            // The base parameters come first. TypeId is added only if they form a
            // RuntimeDefinedParameterDictionary; otherwise they are returned untouched and -TypeId
            // does not exist.
            var cPre = base.GetDynamicParameters();
            if ((cPre is RuntimeDefinedParameterDictionary) == false)
            {
                return cPre;
            }

            try
            {
                rtNortaVioviderType.Name = "TypeId";
                rtNortaVioviderType.ParameterType = typeof(String);

                var attrMand = new ParameterAttribute
                               {
                                   Mandatory = true,
                                   HelpMessage = "Тип крипто-провайдера"
                               };
                rtNortaVioviderType.Attributes.Add(attrMand);
                rtNortaVioviderType.Attributes.Add(new ValidateNotNullOrEmptyAttribute());
                try
                {
                    // The derived class's IDs become a ValidateSet, which limits -TypeId to them
                    // and supplies tab completion. If building the set throws, the parameter is
                    // still added, just without that limit.
                    var vsa = new ValidateSetAttribute(GetNortaVioviderTypeIds().ToArray());
                    rtNortaVioviderType.Attributes.Add(vsa);
                }
                catch
                {
                }

                (cPre as RuntimeDefinedParameterDictionary).Add("TypeId", rtNortaVioviderType);

                return cPre;
            }
            catch
            {
                // Any failure above returns the base parameters as they are, so -TypeId may be
                // missing and the TypeId property then returns null.
                return cPre;
            }
        }

        private int masterKeyLifetime = 36; // 3 года
        private int usersKeysLifetime = 15;
        /// <summary>
        /// This one instance is registered as -TypeId in GetDynamicParameters and also read by the
        /// TypeId property, so the bound value reaches ProcessRecordOverride through it.
        /// </summary>
        protected RuntimeDefinedParameter rtNortaVioviderType = new RuntimeDefinedParameter(); // Для автодополнения
    }
}
