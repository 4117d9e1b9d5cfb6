/*
 * Read-only report window for a single test run. It flattens the results of every container into
 * one list, with a row per test showing its name, result text and error messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Tester;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    /// <summary>
    /// Результаты разового запуска тестов экземпляра тестирования
    /// </summary>
    internal class TestingForm : Form
    {
        public TestingForm(string name, Dictionary<string, List<TestEngineResult>> results)
        {
            this.Text = "Результаты тестирования: " + name;
            this.ClientSize = new Size(760, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
            list.Columns.Add("Тест", 180);
            list.Columns.Add("Результат", 240);
            list.Columns.Add("Ошибки", 320);
            // SelectMany drops the container names, so results from several containers share one
            // list, in dictionary order and then list order.
            foreach (var result in results.SelectMany(x => x.Value))
            {
                // Each exception's messages from MonitoringHelper are joined with spaces, and the
                // exceptions are joined with "; ". A test with no exceptions gets an empty cell.
                list.Items.Add(new ListViewItem(new[]
                {
                    result.GetTestName(),
                    result.GetResult().GetString(),
                    string.Join("; ", result.GetExceptions().Select(x => string.Join(" ", MonitoringHelper.GetAllInnerExceptionMessages(x))))
                }));
            }

            // The button's DialogResult closes the dialog when clicked; AcceptButton also triggers
            // it with Enter.
            var closeButton = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(list);
            this.Controls.Add(closeButton);
            this.AcceptButton = closeButton;
        }
    }
}
