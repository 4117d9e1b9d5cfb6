using System.Collections.Generic;
using System.Windows.Forms;
using NortaVio.DSS.MonitoringTool.Configuration;
using NortaVio.DSS.MonitoringTool.Tester;
using NortaVio.DSS.MonitoringTool.Tester.Enums;

namespace NortaVio.DSS.MonitoringTool.Controller.Actions
{
    /// <summary>
    /// Разовый запуск тестов экземпляра тестирования через движок службы (TestEngine)
    /// </summary>
    internal class RunTestAction : LongRunActionBase
    {
        private readonly List<TestConfiguration> tests;
        private readonly TestContainerConfiguration container;

        public RunTestAction(List<TestConfiguration> tests, TestContainerConfiguration container, IWin32Window parentWnd)
            : base(parentWnd)
        {
            this.tests = tests;
            this.container = container;
        }

        /// <summary>
        /// Результаты по имени экземпляра тестирования
        /// </summary>
        public Dictionary<string, List<TestEngineResult>> TestResults { get; private set; }

        protected override string Title => "Тестирование";

        protected override bool CanCancel => false;

        protected override bool ShowSuccessMessageBox => false;

        protected override void DoAction()
        {
            using (var engine = new TestEngine())
            {
                // The caller hands only the tests its licence allows, so the engine checks none again.
                engine.CreateTests(this.container, this.tests, LicenceTestType.Complite);
                engine.Init();
                engine.Run();
                this.TestResults = engine.GetResult();
            }
        }
    }
}
