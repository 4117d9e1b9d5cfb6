/*
 * Counts messages in three registration-center queues and reports any queue whose count exceeds a
 * configured limit; the same class is also the settings panel where that limit is edited. The
 * configuring constructor reads the 'Count' parameter into queueOverflowCount, Init fetches the RA
 * database connection string, and Test then opens one connection per queue. The parameterless
 * constructor builds the WinForms controls, LoadData fills them from the scope node's saved
 * configuration, and SaveButtonClick writes a validated limit back through the same node.
 */
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester.Enums;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Tester.Interfaces;
using MView = Microsoft.ManagementConsole.View;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    internal class RaQueuesOverflowTest
        : TestBase
	{
        #region Fields

        private const string ParamStringName = "Count";

        private string connectionString;

        private TextBox messageCountTextBox;
	    private Label idLabel;
	    private Button saveButton;
	    private Label statusLabel;
	    private Label testDescriptionLabel;
	    private TextBox testDescriptionTextBox;
	    private Label testTypeLabel;

        private readonly string displayName = "Проверка количества сообщений в системных очередях ЦР УЦ";

	    /// <summary>
	    /// Only the parameterless designer instance keeps -1, since the out argument in the
	    /// configuring constructor is always assigned.
	    /// </summary>
	    private readonly int queueOverflowCount = -1;

        private readonly string friendlyDescription = Properties.Resources.RaQueuesOverflowTestDescription;

        #endregion
        
        public RaQueuesOverflowTest(TestContainerConfiguration configSettings, TestConfiguration testConfiguration)
			: base(configSettings, testConfiguration)
		{
		    GetIntValueFromConfig(testConfiguration, ParamStringName, out queueOverflowCount);
		}

		public RaQueuesOverflowTest()
		{
            // для сериализации
		    InitializeComponent();
		}

	    #region ITest implementation

	    public override void Init()
		{
			string databaseName;

			// Only the connection string is kept and the database name output is discarded;
			// connectionString stays null until this runs, so Init must come before Test.
			CaHelper.GetRaDbConnectionString(out databaseName, out connectionString);
		}

		public override void Test()
		{
			try
			{
				bool result = true;

				// The &= operator does not short-circuit, so every queue is checked and each
				// queue's problems reach ExceptionList; an exception from one queue skips the
				// remaining ones.
				result &= TestQueueOverflow("front");
				result &= TestQueueOverflow("process");
				result &= TestQueueOverflow("transmit");

				Result.Completed = result;
			}
			catch (Exception ex)
			{
				ExceptionList.Add(new Exception(string.Format(Properties.Resources.RaQueuesStateTestLogError, ex.Message)));
			}
		}

	    #endregion

        #region BaseClass implementation

	    public override bool MinModeSupported()
        {
            return false;
        }

        #region View implementation

        public override void LoadData()
	    {
	        testDescriptionTextBox.Text = friendlyDescription;

	        var testConfiguration = ((ITestNode) ((MView) ParentFormView).ScopeNode).GetTestData();
	   
  			// An empty parameter set means nothing has been saved yet, so the box is prefilled
  			// with 100 and the status is marked incomplete. A saved value that is present but
  			// cannot be parsed leaves the box unchanged, yet the status is still reported as
  			// Loaded.
  			if (testConfiguration.TestParams.Count != 0)
	        {   
	            int queueCount;

                if (TryGetIntValueFromConfig(testConfiguration, ParamStringName, out queueCount))
	            {
	                messageCountTextBox.Text = queueCount.ToString();
	            }

	            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Loaded);
	        }
	        else
	        {
                messageCountTextBox.Text = "100";
	            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Incomplite);
	        }

	        testTypeLabel.Text = GetTestDisplayName();
	    }
        
        public override LicenceTestType GetLicence()
        {
            return LicenceTestType.CaRa;
        }

        public override TestSetType GetTestSet()
        {
            return TestSetType.Default;
        }

        public override string GetTestDisplayName()
        {
            return displayName;
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns true whenever the count row is read, whether or not the count exceeds the limit;
        /// an overflow is reported only through ExceptionList.
        /// </summary>
        private bool TestQueueOverflow(string queue)
	    {
			using (var connection = new SqlConnection())
			{
				connection.ConnectionString = connectionString;

				connection.Open();

				if ((connection.State == System.Data.ConnectionState.Closed) || (connection.State == System.Data.ConnectionState.Broken))
				{
					// Если по каким-то причинам мы не подключились, то генерируем исключения, дабы конечный итог был запись ошибки в лог (хотя при таком стиле лучше использовать return) 
					throw new InvalidOperationException(string.Format(Properties.Resources.DataBaseConnectError, connectionString));
				}

                bool queueEnabled = false;

				// Запрос из ms-папки
				using (var command = new SqlCommand())
				{
				    command.Connection = connection;
                    // The queue name is inserted into a quoted identifier, so 'front' gives SELECT
                    // COUNT(*) FROM "queue/front". Only the three literal names from Test reach
                    // this method.
                    command.CommandText = string.Format("SELECT COUNT(*) FROM \"queue/{0}\"", queue);
				    
					SqlDataReader dataReader = command.ExecuteReader();

					if (dataReader.Read())
					{
					    int messageCount = dataReader.GetInt32(0);

						// With a limit of 100, a queue holding 150 messages adds an overflow
						// error, while exactly 100 does not, because the comparison is strict.
						if (messageCount > queueOverflowCount)
						{
							ExceptionList.Add(new Exception(string.Format(Properties.Resources.QueueOverflowError, messageCount, queue, queueOverflowCount)));

							connection.Close();
						}
						
                        queueEnabled = true;
					}
					else
					{
						ExceptionList.Add(new Exception(Properties.Resources.CanNotExecuteSqlReader));
					}
				}

				connection.Close();

				return queueEnabled;
			}
		}

        #region Init

        private void InitializeComponent()
        {
            this.statusLabel = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.testTypeLabel = new System.Windows.Forms.Label();
            this.idLabel = new System.Windows.Forms.Label();
            this.messageCountTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.testDescriptionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(254, 26);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(40, 13);
            this.statusLabel.TabIndex = 9;
            this.statusLabel.Text = "статус";
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(257, 175);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 8;
            this.saveButton.Text = "Сохранить";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // testTypeLabel
            // 
            this.testTypeLabel.AutoSize = true;
            this.testTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.testTypeLabel.Location = new System.Drawing.Point(17, 10);
            this.testTypeLabel.Name = "testTypeLabel";
            this.testTypeLabel.Size = new System.Drawing.Size(27, 13);
            this.testTypeLabel.TabIndex = 7;
            this.testTypeLabel.Text = "тип";
            // 
            // idLabel
            // 
            this.idLabel.Location = new System.Drawing.Point(20, 143);
            this.idLabel.Name = "idLabel";
            this.idLabel.Size = new System.Drawing.Size(197, 33);
            this.idLabel.TabIndex = 10;
            this.idLabel.Text = "Максимально допустимое количество сообщений в очереди";
            // 
            // messageCountTextBox
            // 
            this.messageCountTextBox.Location = new System.Drawing.Point(223, 149);
            this.messageCountTextBox.Name = "messageCountTextBox";
            this.messageCountTextBox.Size = new System.Drawing.Size(109, 20);
            this.messageCountTextBox.TabIndex = 11;
            this.messageCountTextBox.TextChanged += new System.EventHandler(this.EnrollIdTextBoxTextChanged);
            // 
            // testDescriptionTextBox
            // 
            this.testDescriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testDescriptionTextBox.Location = new System.Drawing.Point(152, 42);
            this.testDescriptionTextBox.Multiline = true;
            this.testDescriptionTextBox.Name = "testDescriptionTextBox";
            this.testDescriptionTextBox.ReadOnly = true;
            this.testDescriptionTextBox.Size = new System.Drawing.Size(382, 98);
            this.testDescriptionTextBox.TabIndex = 13;
            // 
            // testDescriptionLabel
            // 
            this.testDescriptionLabel.AutoSize = true;
            this.testDescriptionLabel.Location = new System.Drawing.Point(17, 42);
            this.testDescriptionLabel.Name = "testDescriptionLabel";
            this.testDescriptionLabel.Size = new System.Drawing.Size(57, 13);
            this.testDescriptionLabel.TabIndex = 12;
            this.testDescriptionLabel.Text = "Описание";
            // 
            // RaQueuesOverflowTest
            // 
            this.Controls.Add(this.testDescriptionTextBox);
            this.Controls.Add(this.testDescriptionLabel);
            this.Controls.Add(this.messageCountTextBox);
            this.Controls.Add(this.idLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.testTypeLabel);
            this.Name = "RaQueuesOverflowTest";
            this.Size = new System.Drawing.Size(560, 320);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Events

        private void SaveButtonClick(object sender, EventArgs e)
        {
            int numb;

            // Rejects text that is not a number and any value of zero or below, such as '0' or
            // 'abc'; the saved value is the text box content, not the parsed number.
            if ((!int.TryParse(messageCountTextBox.Text, out numb)) || (numb <= 0))
            {
                MessageBox.Show( Properties.Resources.ParamIsNotValidIntError,
                                Properties.Resources.ErrorMessageBoxTitle, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            var scopeNode = ((ITestNode)((MView)ParentFormView).ScopeNode);

            // Builds a fresh configuration from the node's name, this test's type name and the
            // single 'Count' parameter, then hands it to the scope node.
            TestConfiguration config = new TestConfiguration();
            config.TestName = scopeNode.GetName();
            config.TestType = GetConfigurationTypeName();
            config.TestParams.Add(ParamStringName, messageCountTextBox.Text);

            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Saved);

            scopeNode.LoadTestData(config);
        }

        private void EnrollIdTextBoxTextChanged(object sender, EventArgs e)
        {
            // Any edit marks the parameters as changed until they are saved again.
            statusLabel.Text = UpdateParamsStatus(ParamStateEnum.Changed);
        }

        #endregion
    }	
}
