using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Ищет в папке установки файлы без версии, измененные после установки. Как и Windows Installer,
    /// файл без версии считается измененным, если время его изменения позже времени создания;
    /// такой файл установщик не заменит.
    /// </summary>
    public class NonVersionFileChecker
    {
        private readonly string directory;

        public NonVersionFileChecker(string dir)
        {
            directory = dir;
            ExcludedFiles = new string[0];
            ModifiedFiles = new List<string>();
        }

        /// <summary>
        /// Имена файлов, которые не проверяются.
        /// </summary>
        public string[] ExcludedFiles { get; set; }

        public List<string> ModifiedFiles { get; private set; }

        public bool IsModifiedFilesExist
        {
            get { return ModifiedFiles.Count != 0; }
        }

        public void CheckFiles()
        {
            ModifiedFiles.Clear();
            if (!Directory.Exists(directory))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
            {
                if (ExcludedFiles.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase)
                    || !string.IsNullOrEmpty(FileVersionInfo.GetVersionInfo(file).FileVersion))
                {
                    continue;
                }

                if (File.GetLastWriteTimeUtc(file) > File.GetCreationTimeUtc(file))
                {
                    ModifiedFiles.Add(file);
                }
            }
        }

        /// <summary>
        /// Удаляет найденные файлы; false, если какой-то удалить не удалось.
        /// </summary>
        public bool DeleteModifiedFiles()
        {
            bool result = true;
            foreach (string file in ModifiedFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
