namespace NortaVio.DSS.Common.Utils.RegistryManagers
{
    using System;
    using System.Data;
    using System.Security;
    using NortaVio.DSS.Common.Utils.RegistryManagers.Exceptions;

    using Microsoft.Win32;

    /// <summary>
    /// Класс выполняет базовые действия по управлению реестром.
    /// Управляет вложенной веткой реестра: Software/NortaVio/
    /// </summary>
    public abstract class RegistryManagerBase
    {
        /// <summary>
        /// Путь к конфигурации в реестре.
        /// </summary>
        protected const string RegistryEntryPath = @"SOFTWARE\Wow6432Node\NortaVio\DSS\";

        /// <summary>
        /// Gets Путь в реестре до записи, хранящей конфигурацию требуемого приложения.
        /// </summary>
        protected abstract string ConfigurationPath { get; }

        /// <summary>
        /// Gets or sets Открытый ключ реестра конфигурации.
        /// </summary>
        protected RegistryKey RegistryEntry { get; set; }

        /// <summary>
        /// Сохранить конфигурацию службы.
        /// </summary>
        /// <exception cref="Exceptions.RegistryManagerWriteException">Возникает при ошибках записи в реестр</exception>
        /// <exception cref="Exceptions.RegistryManagerInvalidDataException">Возникает при попытке записать некорректные данные</exception>
        public void Save()
        {
            // Only value ranges are checked before writing, so empty configuration text is not
            // rejected here.
            this.Validate(true);

            try
            {
                // Открытие конфигурации на запись.
                RegistryKey backup = RegistryEntry = OpenConfigurationKey(true);
                try
                {
                    SaveInternal();
                }
                finally
                {
                    if (backup != null)
                    {
                        backup.Dispose();
                    }
                }
            }
            catch (RegistryManagerException)
            {
                throw;
            }
            catch (SecurityException e)
            {
                // A lack of rights while writing is still reported as a read exception.
                throw new RegistryManagerReadException("Недостаточно прав для записи конфигурации.", e);
            }
            catch (Exception e)
            {
                throw new RegistryManagerWriteException("Не удалось сохранить конфигурацию.", e);
            }
        }

        /// <summary>
        /// Проверить корректность всех установленных значений.
        /// </summary>
        /// <param name="validateOnyValues">При true будет проверен только корректный диапазон значений.</param>
        public abstract void Validate(bool validateOnyValues);

        /// <summary>
        /// Сохранить конфигурацию во вложенный ключ реестра. Запись выполняется в <see cref="RegistryEntry"/>, 
        /// открытый на запись с использованием <seealso cref="OpenConfigurationKey"/>. 
        /// Освобождение ресурсов <see cref="RegistryEntry"/> не является обязательным для класса наследника.
        /// </summary>
        /// <exception cref="Exception">Возникает при ошибках внутри реализации наследуемых классов <see cref="Save"/></exception>
        protected abstract void SaveInternal();

        /// <summary>
        /// Выполняет чтение значений параметров из реестра.
        /// Чтение значений осуществлять из <see cref="RegistryEntry"/>.
        /// Освобождение ресурсов <see cref="RegistryEntry"/> не является обязательным для класса наследника.
        /// </summary>
        /// <exception cref="Exception">Возникает при ошибках внутри реализации наследуемых классов.</exception>
        protected abstract void InitInternal();

        /// <summary>
        /// Получить перечисляемый параметр.
        /// </summary>
        /// <typeparam name="T">Тип перечислителя</typeparam>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="default">Значение по умолчанию.</param>
        /// <returns>Возвращает значение параметра.</returns>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра</exception>
        public T GetEnumObject<T>(string key, int @default = 0)
        {
            // Enum.ToObject accepts integers that have no named member; a non-DWORD value throws
            // InvalidCastException.
            return (T)Enum.ToObject(typeof(T), this.GetIntValue(key, @default));
        }

        /// <summary>
        /// Открыть конфигурацию службы в реестре.
        /// </summary>
        /// <param name="write">При true открывает конфигурацию в режиме записи.</param>
        /// <returns>Возвращает объект вложенного ключа реестра.</returns>
        /// <exception cref="Exceptions.RegistryManagerReadException">Возникает при ошибках чтения из реестра</exception>
        protected virtual RegistryKey OpenConfigurationKey(bool write)
        {
            // The 32-bit view is used here, as in the other methods, so every read and write
            // targets one location.
            using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                RegistryKey confEntry = rootKey.OpenSubKey(ConfigurationPath, write);

                if (confEntry == null)
                {
                    throw new RegistryManagerReadException(
                        string.Format(@"Ключ реестра не существует {0}", ConfigurationPath));
                }

                return confEntry;
            }
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="bool"/> из реестра.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="default">Значение по умолчанию.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - значение по умолчанию.</returns>
        protected bool GetBoolValue(string key, bool @default = false)
        {
            // These overloads use RegistryEntry, which is only open while InitInternal or
            // SaveInternal runs.
            return this.GetBoolValue(RegistryEntry, key, @default);
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="string"/> из реестра.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - null.</returns>
        protected string GetStringValue(string key)
        {
            return this.GetStringValue(RegistryEntry, key);
        }

        /// <summary>
        /// Получить значение параметра типа массив <see cref="string"/> из реестра.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - null.</returns>
        protected string[] GetStringArrayValue(string key)
        {
            return this.GetStringArrayValue(RegistryEntry, key);
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="int"/> из реестра.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="defaultValue">Параметр по умолчанию.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - defaultValue.</returns>
        protected int GetIntValue(string key, int defaultValue = 0)
        {
            return this.GetIntValue(RegistryEntry, key, defaultValue);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="bool"/> в реестре.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetBoolValue(string key, bool value)
        {
            this.SetBoolValue(RegistryEntry, key, value);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="string"/> в реестре.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetStringValue(string key, string value)
        {
            this.SetStringValue(RegistryEntry, key, value);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="int"/> в реестре.
        /// </summary>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetIntValue(string key, int value)
        {
            this.SetIntValue(RegistryEntry, key, value);
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="bool"/> из реестра.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="default">Значение по умолчанию.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - значение по умолчанию.</returns>
        protected bool GetBoolValue(RegistryKey entry, string key, bool @default = false)
        {
            // Booleans are stored as DWORD 0 or 1; any non-zero value reads as true, and a value
            // of another kind throws InvalidCastException.
            return (int)entry.GetValue(key, @default ? 1 : 0) != 0;
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="string"/> из реестра.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - null.</returns>
        protected string GetStringValue(RegistryKey entry, string key)
        {
            // A missing value gives null; a value of another kind throws InvalidCastException.
            return (string)entry.GetValue(key);
        }

        /// <summary>
        /// Получить значение параметра типа массив <see cref="string"/> из реестра.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - null.</returns>
        protected string[] GetStringArrayValue(RegistryKey entry, string key)
        {
            return (string[])entry.GetValue(key);
        }

        /// <summary>
        /// Получить значение параметра типа <see cref="int"/> из реестра.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="defaultValue">Параметр по умолчанию.</param>
        /// <returns>Возвращает значение параметра из реестра. При отсутствии - defaultValue.</returns>
        protected int GetIntValue(RegistryKey entry, string key, int defaultValue = 0)
        {
            // The default applies only when the value is missing; a REG_SZ "5" is not parsed and
            // throws InvalidCastException.
            return (int)entry.GetValue(key, defaultValue);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="bool"/> в реестре.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetBoolValue(RegistryKey entry, string key, bool value)
        {
            // Writing true as 1 keeps round trips exact with GetBoolValue.
            entry.SetValue(key, value ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="string"/> в реестре.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetStringValue(RegistryKey entry, string key, string value)
        {
            entry.SetValue(key, value, RegistryValueKind.String);
        }

        /// <summary>
        /// Сохранить значение параметра типа массив <see cref="string"/> в реестре.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetStringArrayValue(RegistryKey entry, string key, string[] value)
        {
            entry.SetValue(key, value, RegistryValueKind.MultiString);
        }

        /// <summary>
        /// Сохранить значение параметра типа <see cref="int"/> в реестре.
        /// </summary>
        /// <param name="entry">Ключ реестра.</param>
        /// <param name="key">Ключ параметра.</param>
        /// <param name="value">Значение параметра.</param>
        protected void SetIntValue(RegistryKey entry, string key, int value)
        {
            entry.SetValue(key, value, RegistryValueKind.DWord);
        }
    }
}
