using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NortaVio.DSS.MonitoringTool.Tester.Test
{
    static class HttpWebRequestExtensions
    {
        /// <summary>
        /// Вызов асинхронного метода обращения к серверу с зарегистрированным колбеком на отмену.
        /// </summary>
        /// <param name="request">запрос к серверу.</param>
        /// <param name="cnsToken">токен отмены.</param>
        /// <returns>результат обращения.</returns>
        /// <exception cref="OperationCanceledException">При отмене вызывается исключение.</exception>
        public static async Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request,
            CancellationToken cnsToken)
        {
            // Cancelling the token aborts the request; disposing the registration stops a later
            // cancellation from aborting a finished request.
            using (cnsToken.Register(() => request.Abort(), false))
            {
                try
                {
                    return (HttpWebResponse)await request.GetResponseAsync();
                }
                catch (WebException ex)
                {
                    // Abort surfaces as WebException; when the token was cancelled it becomes
                    // OperationCanceledException, other web errors are rethrown unchanged.
                    if (cnsToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException(ex.Message, ex, cnsToken);
                    }
                    throw;
                }
            }
        }
   }
}
