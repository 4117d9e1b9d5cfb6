using System;
using System.Threading.Tasks;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Синхронное выполнение асинхронных методов без захвата контекста синхронизации вызывающего потока.
    /// </summary>
    public static class AsyncHelper
    {
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
