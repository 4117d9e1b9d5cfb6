namespace NortaVio.DSS.MonitoringTool.Service
{
    using System.Configuration.Install;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Web;
    using System.ServiceProcess;
    using System.ServiceProcess.Design;
    using System.Timers;

    using NortaVio.DSS.MonitoringTool.Configuration;
    using NortaVio.DSS.MonitoringTool.Configuration.Helpers;
    using NortaVio.DSS.MonitoringTool.Diagnostics;
    using NortaVio.DSS.MonitoringTool.Service.LogSender;
    using NortaVio.DSS.MonitoringTool.Service.LogSender.Sms;
    using NortaVio.DSS.MonitoringTool.Service.TrackingTestCache;
    using NortaVio.DSS.MonitoringTool.Tester;
    using NortaVio.DSS.MonitoringTool.Tester.Results;

    using static NortaVio.DSS.MonitoringTool.MonitoringHelper;

    partial class DssMonitoringService
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "DssHealthMonitor";
        }

        #endregion
    }
}
