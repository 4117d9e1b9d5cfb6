/*
 * Checks a licence string typed by the user and, if it verifies, appends a row to a ListView item
 * collection owned by the caller. The row's columns are, in order, the raw text, the licence
 * type's description and the short expiration string.
 */
using System;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration.Licence;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    public partial class AddLicenceForm : Form
    {
        private readonly ListView.ListViewItemCollection collection;
        private readonly string installDateTime;

        public AddLicenceForm(ListView.ListViewItemCollection collection, string installDateTime)
        {
            InitializeComponent();
            this.collection = collection;
            this.installDateTime = installDateTime;
        }

        private void AddLicenceButtonClick(object sender, EventArgs e)
        {
            LicenseInfo li;
            // Verification uses the install date string given to the constructor. On failure the
            // error shows the first AdditionalInfo entry if there is one, and the form stays open
            // for another try.
            if (!LicenseInfo.TryParseAndVerifyLicense(licenceTextBox.Text, string.Empty, installDateTime, out li))
            {
                var str = li.AdditionalInfo.Count == 0 ? "Указана некорретная лицензия" : "Указана некорретная лицензия: [" + li.AdditionalInfo[0] + "]";
                MessageBox.Show(this, str, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var lvi = new ListViewItem(new[]
            {
                licenceTextBox.Text,
                li.MonigotringLicenceType.GetDescription(),
                li.GetShortExpirationString(),
            });
            collection.Add(lvi);
            Close();
        }
    }
}
