namespace NortaVio.DSS.MonitoringTool.Controller.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Форма импорта экземпляров тестов и тестов из файла конфигурации.
    /// </summary>
    public partial class ImportForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Таблица с тестами для импорта.
        /// </summary>
        private DataGridView testsDataGridView;

        /// <summary>
        /// Таблица с тестами для импорта.
        /// </summary>
        private DataGridViewCheckBoxColumn Column1;

        /// <summary>
        /// Таблица с тестами для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn Column2;

        /// <summary>
        /// Таблица с тестами для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn Column3;

        /// <summary>
        /// Таблица с тестами для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn Column5;

        /// <summary>
        /// Таблица с экземплярами тестов для импорта.
        /// </summary>
        private DataGridView containersDataGridView;

        /// <summary>
        /// Таблица с экземплярами тестов для импорта.
        /// </summary>
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;

        /// <summary>
        /// Таблица с экземплярами тестов для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

        /// <summary>
        /// Таблица с экземплярами тестов для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

        /// <summary>
        /// Таблица с экземплярами тестов для импорта.
        /// </summary>
        private DataGridViewTextBoxColumn Column4;

        /// <summary>
        /// Кнопка запуска процесса импорта.
        /// </summary>
        private Button importButton;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportForm));
            testsDataGridView = new DataGridView();
            Column1 = new DataGridViewCheckBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            containersDataGridView = new DataGridView();
            dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            importButton = new Button();
            ((System.ComponentModel.ISupportInitialize)testsDataGridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)containersDataGridView).BeginInit();
            SuspendLayout();
            // 
            // testsDataGridView
            // 
            testsDataGridView.AllowUserToAddRows = false;
            testsDataGridView.AllowUserToDeleteRows = false;
            testsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            testsDataGridView.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2, Column3, Column5 });
            testsDataGridView.Location = new Point(12, 156);
            testsDataGridView.Name = "testsDataGridView";
            testsDataGridView.Size = new Size(669, 213);
            testsDataGridView.TabIndex = 1;
            // 
            // Column1
            // 
            Column1.HeaderText = "Импортировать";
            Column1.Name = "Column1";
            // 
            // Column2
            // 
            Column2.HeaderText = "Имя теста";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column2.Width = 200;
            // 
            // Column3
            // 
            Column3.HeaderText = "Импортированное имя теста";
            Column3.Name = "Column3";
            Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            Column3.Width = 200;
            // 
            // Column5
            // 
            Column5.HeaderText = "Тип теста";
            Column5.Name = "Column5";
            Column5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // containersDataGridView
            // 
            containersDataGridView.AllowUserToAddRows = false;
            containersDataGridView.AllowUserToDeleteRows = false;
            containersDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            containersDataGridView.Columns.AddRange(new DataGridViewColumn[] { dataGridViewCheckBoxColumn1, dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn2, Column4 });
            containersDataGridView.Location = new Point(12, 12);
            containersDataGridView.Name = "containersDataGridView";
            containersDataGridView.Size = new Size(669, 138);
            containersDataGridView.TabIndex = 2;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            dataGridViewCheckBoxColumn1.HeaderText = "Импортировать";
            dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewTextBoxColumn1.HeaderText = "Имя экземпляра";
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn1.Width = 200;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewTextBoxColumn2.HeaderText = "Импортированное имя экземпляра";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewTextBoxColumn2.Width = 200;
            // 
            // Column4
            // 
            Column4.HeaderText = "Тесты";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // importButton
            // 
            importButton.Location = new Point(572, 375);
            importButton.Name = "importButton";
            importButton.Size = new Size(109, 23);
            importButton.TabIndex = 3;
            importButton.Text = "Импортировать";
            importButton.UseVisualStyleBackColor = true;
            importButton.Click += new System.EventHandler(ImportButtonClick);
            // 
            // ImportForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(687, 408);
            Controls.Add(importButton);
            Controls.Add(containersDataGridView);
            Controls.Add(testsDataGridView);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Импорт конфигурации";
            TopMost = true;
            ((System.ComponentModel.ISupportInitialize)testsDataGridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)containersDataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
