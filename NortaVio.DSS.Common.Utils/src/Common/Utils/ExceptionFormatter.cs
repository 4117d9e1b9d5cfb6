/*
 * Builds one log text from an exception and its chain of inner exceptions, outermost first. Each
 * exception gives its full type name and message, then its stack trace when it has one.
 */
using System;
using System.Text;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Форматирование исключения для журнала: тип, сообщение и стек исключения и всех вложенных.
    /// </summary>
    public static class ExceptionFormatter
    {
        public static string FormatException(Exception exception)
        {
            var sb = new StringBuilder();
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                // A non-zero length means an earlier exception was already written. A null
                // argument gives an empty string.
                if (sb.Length > 0)
                {
                    sb.AppendLine("Вложенное исключение:");
                }

                sb.AppendLine(ex.GetType().FullName + ": " + ex.Message);
                if (ex.StackTrace != null)
                {
                    sb.AppendLine(ex.StackTrace);
                }
            }

            return sb.ToString();
        }
    }
}
