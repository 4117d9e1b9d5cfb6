/*
 * Imports tests and test containers from a configuration file into the working configuration. The
 * constructor loads both files, collects the working names, then fills one grid per list. Each
 * imported item gets a free name and is renamed at once in the import copy. On the button press
 * the ticked rows are appended to the working configuration. Container test lists are rewritten to
 * the new test names, and the result is saved.
 */
namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using MonitoringTool.Configuration;
    using MonitoringTool.Configuration.Helpers;

    /// <summary>
    /// Форма импорта экземпляров тестов и тестов из файла конфигурации.
    /// </summary>
    public partial class ImportForm : Form
    {
        /// <summary>
        /// Конфигурация для импорта.
        /// </summary>
        private readonly MonitoringToolConfigurationManager importManager;

        /// <summary>
        /// Рабочая конфигурация.
        /// </summary>
        private readonly MonitoringToolConfigurationManager realManager;

        /// <summary>
        /// Содержит названия тестов из рабочей конфигурации.
        /// </summary>
        private readonly List<string> realTestNames = new List<string>();

        /// <summary>
        /// Содержит названия экземпляров тестов из рабочей конфигурации.
        /// </summary>
        private readonly List<string> realContainerNames = new List<string>();

        /// <summary>
        /// Содержит информацию о переименовании тестов.
        /// <para>Ключ - имя теста из файла конфигурации.</para>
        /// <para>Значение - имя теста, под которым он будет добавлен в рабочую конфигурацию.</para>
        /// </summary>
        private readonly Dictionary<string, string> newTestsMapping = new Dictionary<string, string>();

        /// <summary>
        /// Инициализирует экземпляр <see cref="ImportForm"/>.
        /// </summary>
        /// <param name="realConfigPath">Путь к рабочей конфигурации.</param>
        /// <param name="importFilePath">Путь к файлу конфигурации.</param>
        public ImportForm(string realConfigPath, string importFilePath)
        {
            this.InitializeComponent();

            // загрузим конфигурацию
            this.importManager = new MonitoringToolConfigurationManager(importFilePath, false);
            // A failed load throws with the manager's errors joined with no separator, so no form
            // is constructed.
            if (!this.importManager.LoadConfiguration())
            {
                throw new Exception("Не удалось загрузить конфигурации из файла: " + string.Concat(this.importManager.Errors));
            }

            this.realManager = new MonitoringToolConfigurationManager(realConfigPath, false);
            if (!this.realManager.LoadConfiguration())
            {
                throw new Exception("Не удалось загрузить конфигурации из файла: " + string.Concat(this.realManager.Errors));
            }

            // These lists are filled before the grids because both renaming loops check names only
            // against them.
            this.realManager.TestContainerConfigurations.ForEach(c => this.realContainerNames.Add(c.ContainerName));
            this.realManager.TestsConfigurations.ForEach(c => this.realTestNames.Add(c.TestName));

            this.InitContainerCells();
            this.InitTestCells();
        }

        private void InitContainerCells()
        {
            foreach (TestContainerConfiguration container in this.importManager.TestContainerConfigurations)
            {
                var key = container.ContainerName;
                var keyCount = 1;

                // The counter is appended to the original name, not to the last try. With Ping and
                // Ping1 taken, Ping1 and then Ping2 are tried, and Ping2 is used.
                while (this.realContainerNames.Contains(key))
                {
                    key = container.ContainerName + keyCount;
                    keyCount++;
                }

                // Rows are added in import-list order, and ImportButtonClick relies on that order
                // to pair rows with containers.
                this.containersDataGridView.Rows.Add(true, container.ContainerName, key, container.Tests.Count);
                container.ContainerName = key;
            }
        }

        private void InitTestCells()
        {
            foreach (TestConfiguration test in this.importManager.TestsConfigurations)
            {
                var key = test.TestName;
                var keyCount = 1;

                while (this.realTestNames.Contains(key))
                {
                    key = test.TestName + keyCount;
                    keyCount++;
                }

                // Maps each test name in the file to its new name so container test lists can be
                // rewritten later. A test name repeated in the file makes Add throw.
                this.newTestsMapping.Add(test.TestName, key);
                // Only the segment after the last dot of the type name is shown, so A.B.PingTest
                // is shown as PingTest.
                this.testsDataGridView.Rows.Add(true, test.TestName, key, test.TestType.Split('.').LastOrDefault() ?? test.TestType);
                test.TestName = key;
            }
        }

        private void ImportButtonClick(object sender, EventArgs e)
        {
            // Row i is taken as test i of the import list, which holds because users cannot add or
            // delete rows. Only the tick column is read, so edits to the name column are not
            // applied.
            for (var i = 0; i < this.testsDataGridView.Rows.Count; i++)
            {
                if ((bool)this.testsDataGridView.Rows[i].Cells[0].Value)
                {
                    this.realManager.TestsConfigurations.Add(this.importManager.TestsConfigurations[i]);
                }
            }

            for (var i = 0; i < this.containersDataGridView.Rows.Count; i++)
            {
                if ((bool)this.containersDataGridView.Rows[i].Cells[0].Value)
                {
                    var container = this.importManager.TestContainerConfigurations[i];
                    // Every test name a container lists must be in the mapping, or the lookup
                    // throws. Names are remapped whether or not the matching test was ticked.
                    container.Tests = container.Tests.Select(t => this.newTestsMapping[t]).ToList();
                    this.realManager.TestContainerConfigurations.Add(this.importManager.TestContainerConfigurations[i]);
                }
            }

            // Writes the merged working configuration back before the form closes.
            this.realManager.SaveConfiguration();
            this.Close();
        }
    }
}
