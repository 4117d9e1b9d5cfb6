using System;

namespace NortaVio.DSS.MonitoringTool.Tester.Test.Attributes
{
    /// <summary>
    /// Описание типа теста: отображаемое имя и группа тестов.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TestTypeAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public string TestGroup { get; set; }

        public string TestGroupDescription { get; set; }
    }
}
