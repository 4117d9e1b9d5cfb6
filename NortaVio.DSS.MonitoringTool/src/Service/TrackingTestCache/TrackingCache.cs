/*
 * Persists the last pass or fail state of one test in one container as a JSON file under a Cache
 * folder in the installation path, named from the test and container names. The constructor
 * creates that folder and starts from a passing state; if the file already exists, the constructor
 * loads the saved values over that state. Update records the new state with a Unix-seconds
 * timestamp, writes the file and reports whether the test has just recovered.
 */
using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
using NortaVio.DSS.MonitoringTool.Diagnostics;
using System;
using System.IO;
using Newtonsoft.Json;

namespace NortaVio.DSS.MonitoringTool.Service.TrackingTestCache
{
    internal class TrackingCache
    {
        /// <summary>
        /// Полный путь к файлу для даннного теста
        /// </summary>
        private string filePath;

        /// <summary>
        /// The path is built once and then cached. It requires TestName, but a null
        /// TestContainerName still gives a name ending in '@'. For example, test 'Ping' in
        /// container 'Dss1' gives Cache\Ping@Dss1.
        /// </summary>
        private string FilePath
        {
            get
            {
                if (filePath is null)
                {
                    if (TestName is null)
                        throw new ArgumentNullException(nameof(TestName), "Имя теста не задано");

                    string folder = HealthMonitorInstallationPathHelper.GetInstallationPath();
                    var datDir = Path.Combine(folder, "Cache");
                    filePath = Path.Combine(datDir, TestName + "@" + TestContainerName);
                }

                return filePath;
            }
        }

        private string DirectoryPath
        {
            get { return Path.GetDirectoryName(FilePath); }
        }

        public string TestContainerName { get; set; }
        public string TestName { get; set; }
        public bool Completed { get; set; }
        public string Reason { get; set; }
        public long Date { get; set; }

        public TrackingCache()
        {
            
        }

        public TrackingCache(string testName, string testContainerName)
        {
            TestName = testName;
            TestContainerName = testContainerName;

            //считаем что изначально тест всегда работает, so..
            Completed = true;

            if (!Directory.Exists(DirectoryPath))
                Directory.CreateDirectory(DirectoryPath);

            if (File.Exists(FilePath))
                Load();
        }

        public bool Update(bool complited, string reason = null)
        {
            //тест восстановился после ошибки
            bool isChanged = (!Completed & complited);

            Completed = complited;
            Reason = reason;

            Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            Save();

            return isChanged;
        }

        private void Save()
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            File.WriteAllText(FilePath, json);
        }

        private void Load()
        {
            string json = File.ReadAllText(FilePath);
            var cache = Newtonsoft.Json.JsonConvert.DeserializeObject<TrackingCache>(json);

            // Only public properties are written by Save, so this sets the cached path back to
            // null, and FilePath rebuilds it from the loaded names the next time it is read.
            this.filePath = cache.filePath;
            Completed = cache.Completed;
            TestName = cache.TestName;
            TestContainerName = cache.TestContainerName;
            Reason = cache.Reason;
            Date = cache.Date;
        }
    }
}
