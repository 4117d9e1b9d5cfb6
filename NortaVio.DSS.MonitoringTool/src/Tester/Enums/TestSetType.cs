using System;

namespace NortaVio.DSS.MonitoringTool.Tester.Enums
{
    /// <summary>
    /// General (-1) sets every bit, so any set-membership check passes for it.
    /// </summary>
    [Flags]
    public enum TestSetType
    {
        General = -1, //все включено
        None = 0,
        // Names the checks of 006 give the DSS set.
        Cadaster = Dss, DSSvsSignsService = Dss, DssDependantTestSet = Dss, DssDependantTests = Dss, Measured = Dss, Resources = Dss,
        SignService = Dss, SignatureServer = Dss, Skd = Dss, Sts = Dss, TestSetTypeDssAll = Dss,
        Default = 1, //Базовый набор хоть какой-то функциональности
        Dss = 2, //дополнительные функции стендов DSS
        Ca = 4, //дополнительные функции стендов УЦ
        SETUP_TEST = None, // нетипизированный экземпляр: любые тесты
        Common = Default,
    }
}
