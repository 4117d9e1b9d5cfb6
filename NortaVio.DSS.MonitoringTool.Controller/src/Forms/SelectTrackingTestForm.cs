/*
 * Dialog that lists a container's tests as check boxes, with each test already tracked shown
 * ticked. Pressing OK replaces SelectedTestList with the checked names, in the order the boxes
 * appear.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    /// <summary>
    /// Выбор тестов экземпляра, статус которых отслеживается (восстановление после ошибки)
    /// </summary>
    internal class SelectTrackingTestForm : Form
    {
        /// <summary>
        /// CheckOnClick toggles a box with a single click instead of a select-then-click.
        /// </summary>
        private readonly CheckedListBox testsListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public SelectTrackingTestForm(List<string> tests, List<string> trackedTests)
        {
            // Closing without OK keeps the current tracking list.
            this.SelectedTestList = trackedTests.ToList();
            this.Text = "Отслеживаемые тесты";
            this.ClientSize = new Size(320, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            foreach (var test in tests)
            {
                // A tracked name that is not in tests gets no box, so it drops out of the list
                // when OK is pressed.
                this.testsListBox.Items.Add(test, trackedTests.Contains(test));
            }

            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom };
            okButton.Click += (s, e) =>
            {
                this.SelectedTestList = this.testsListBox.CheckedItems.Cast<string>().ToList();
                // Setting DialogResult closes the modal dialog and returns OK to the caller.
                this.DialogResult = DialogResult.OK;
            };
            // Docking starts from the last-added control, so the button takes the bottom strip and
            // the list fills what remains.
            this.Controls.Add(this.testsListBox);
            this.Controls.Add(okButton);
        }

        /// <summary>
        /// Выбранные тесты
        /// </summary>
        public List<string> SelectedTestList { get; private set; }
    }
}
