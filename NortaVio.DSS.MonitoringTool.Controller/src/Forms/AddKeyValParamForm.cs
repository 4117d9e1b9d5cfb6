/*
 * Lets the user enter a key and a value and writes them into a two-column ListView collection. If
 * a row's first cell already holds the key, that row is updated in place; otherwise the row passed
 * for editing is overwritten; otherwise a new row is appended. The form closes after every button
 * press.
 */
using System;
using System.Windows.Forms;

namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    /// <summary>
    /// Форма добавления пары ключ-значение в <see cref="ListView"/>
    /// </summary>
    public partial class AddKeyValParamForm : Form
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="AddKeyValParamForm"/>
        /// </summary>
        /// <param name="collection">Коллекция элементов ListView</param>
        /// <param name="row">Добавляемый\изменяемый элемент</param>
        public AddKeyValParamForm( ListView.ListViewItemCollection collection, ListViewItem.ListViewSubItemCollection row = null )
        {
            InitializeComponent();
            this.collection = collection;
            this.row = row;
            // In edit mode the row must have at least two subitems, and they prefill the two
            // boxes.
            if ( row != null )
            {
                keyTextBox.Text = row[0].Text;
                valueTextBox.Text = row[1].Text;
            }
        }

        private readonly ListView.ListViewItemCollection collection;
        private readonly ListViewItem.ListViewSubItemCollection row;
        private void ButtonClick( object sender, EventArgs e )
        {
            try
            {
                var lic = new[] { keyTextBox.Text, valueTextBox.Text };
                // The key match is exact and case-sensitive, and every item needs two subitems. If
                // an edited row is given another row's key, that other row is updated and the
                // edited one is left unchanged.
                foreach ( ListViewItem item in collection )
                {
                    if ( lic[0] == item.SubItems[0].Text )
                    {
                        item.SubItems[0].Text = lic[0];
                        item.SubItems[1].Text = lic[1];
                        return;
                    }
                }
                if ( row != null )
                {
                    row[0].Text = lic[0];
                    row[1].Text = lic[1];
                    return;
                }
                var listItem = new ListViewItem( lic );
                collection.Add( listItem );
            }
            finally
            {
                // Runs on every exit path, including both early returns and any exception.
                Close();
            }
        }
    }
}
