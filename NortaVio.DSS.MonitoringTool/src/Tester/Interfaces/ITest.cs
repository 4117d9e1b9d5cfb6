using NortaVio.DSS.MonitoringTool.Tester.Results;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NortaVio.DSS.MonitoringTool.Tester.Interfaces
{
    /// <summary>
    /// Lifecycle: Init or InitAsync, then Test, then read GetResult and GetExceptionList; Reset
    /// allows another run.
    /// </summary>
    public interface ITest : IDisposable, IReset
    {
        void Init();

        /// <summary>
        /// Асинхронная инициализация теста, например, для получения данных для "Проверки цепочки".
        /// </summary>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>Задача, представляющая асинхронную операцию.</returns>
        Task InitAsync(CancellationToken? cancellationToken = null);

        void Test();

        TestResult GetResult();

        /// <summary>
        /// Collects exceptions raised during the run instead of throwing them.
        /// </summary>
        List<Exception> GetExceptionList();
    }
}
