/*
 * Loads a built-in configuration template and merges its tests and containers into the current
 * root node. The constructor lists only templates whose flag equals rootNode.IsMinimumMode. On the
 * load click the chosen template text is written to a temporary file, parsed by
 * MonitoringToolConfigurationManager, and updated if loading fails in a recognised way. Each test
 * and container is then renamed and added to the node. Finally the temporary file is deleted, the
 * form closes and the root node writes its configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Controller.Controls;
using NortaVio.DSS.MonitoringTool.Controller.Nodes;
using NortaVio.DSS.MonitoringTool.Controller.Properties;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    internal partial class LoadTemplateForm : Form
    {
        private readonly RootNode rootNode;

        /// <summary>
        /// Maps each displayed template name to its resource text and a flag. Only the minimum
        /// template has the flag true, and the flag is compared with IsMinimumMode to decide which
        /// names are listed.
        /// </summary>
        private readonly Dictionary<string, Tuple<string,bool>> templateList = new Dictionary
            <string, Tuple<string,bool>>
        {
            {"Шаблон тестирования DSS", new Tuple<string, bool>(Resources.DssTemplate, false)},
            {"Шаблон тестирования ЦР УЦ", new Tuple<string, bool>(Resources.RaTemplate, false)},
            {"Шаблон тестирования ЦС УЦ", new Tuple<string, bool>(Resources.CaTemplate, false)},
            {"Минимальный шаблон тестирования DSS", new Tuple<string,bool>(Resources.MinDssTemplate, true)},
        };

        public LoadTemplateForm(RootNode rootNode)
        {
            this.rootNode = rootNode;
            InitializeComponent();
            //Добавляем в комбобокс имена доступных шаблонов
            availableTemplatesComboBox.Items.AddRange(templateList.Keys.Where(k => templateList[k].Item2 == this.rootNode.IsMinimumMode).ToArray());
            // Index 0 exists in either mode, because three entries have false and one has true.
            availableTemplatesComboBox.SelectedIndex = 0;
        }

        private void AddButtonClick(object sender, EventArgs e)
        {
            // The selected item is the dictionary key itself, so it indexes templateList directly.
            var selectedTemplateName = availableTemplatesComboBox.SelectedItem.ToString();
            //Читаем в строку конфиг из Ресурсов
            var str = Encoding.UTF8.GetBytes(templateList[selectedTemplateName].Item1);
            //Создаём временный файл с этим конфигом
            var filename = rootNode.CofigFilePath + ".template.tmp";
            // The temporary path is the config path with a suffix, so a config at cfg.xml gives
            // cfg.xml.template.tmp.
            File.WriteAllBytes(filename, str);
            //Создаем менеджер конфигурации для работы с этим файлом
            var mng = new MonitoringToolConfigurationManager(filename, false);
            //Версии говорят что могут отличаться, обновляем
            if (!mng.LoadConfiguration())
            {
                // Only a ConfigurationManagerException whose inner exception is an
                // InvalidOperationException leads to UpdateConfiguration. Any other first error is
                // rethrown, and an empty error list becomes a generic exception.
                var ex = mng.Errors.FirstOrDefault();
                if (ex == null)
                    throw new Exception("Неизвестная ошибка при чтении конфигурации");

                if (ex is ConfigurationManagerException)
                {
                    if (ex.InnerException is InvalidOperationException)
                    {
                        if (!mng.UpdateConfiguration())
                        {
                            // If the update fails, its first error is thrown, or a generic
                            // exception if the error list is empty.
                            var updateError = mng.Errors.FirstOrDefault();
                            if (updateError != null) throw updateError;

                            throw new Exception("Неизвестная ошибка при обновлении конфигурации");
                        }
                    }
                    else throw ex;
                }
                else throw ex;
            }
                

            //Работаем с тестами
            foreach (var test in mng.TestsConfigurations)
            {
                // Each test gets the name GetNextTestName derives from its template name before
                // AddTest sees it.
                test.TestName = rootNode.TestListNode.GetNextTestName(test.TestName);
                rootNode.TestListNode.AddTest(test);
            }

            //Работаем с контейнерами
            foreach (var cont in mng.TestContainerConfigurations)
            {
                // Containers are renamed through GetNextContainerName before they are added, as
                // tests are.
                cont.ContainerName = rootNode.TestContainerListNode.GetNextContainerName(cont.ContainerName);
                rootNode.TestContainerListNode.AddContainer(cont);
            }

            File.Delete(filename);

            Close();
            // WriteConfig still runs after Close because Close does not end this handler, so the
            // merged tests and containers are saved.
            rootNode.WriteConfig();
        }

        private class ContainerDescription
        {
            public TestContainerControlBase Container { get; }

            public ContainerDescription(TestContainerControlBase container)
            {
                Container = container;
            }

            public override string ToString()
            {
                return Container.GetContainerDisplayName();
            }
        }
    }
}
