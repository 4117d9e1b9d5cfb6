/*
 * Handles unhandled WCF exceptions for the SMS service. ProvideFault turns any exception into a
 * typed DssFault SOAP fault that carries the exception message with carriage returns removed.
 * HandleError writes the message to the Application event log with event ID 1337. Returning true
 * tells WCF the error is handled, so the session and instance context are not aborted.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SmsProxy.Service.Extensions
{
    public class SmsErrorHandler : IErrorHandler
    {
        private const string Source = "NortaVio SMS Service";
        private const string Log = "Application";
        private const string EventName = "Critical Error";

        /// <summary>
        /// Only the message reaches the client; the stack trace and inner exceptions are left out
        /// of the fault.
        /// </summary>
        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            //Создаем детали ошибки
            var cerror = new DssFault(error.Message.Replace("\r", string.Empty));
            //Создаем исключение
            var exceptionDetail = new FaultException<DssFault>(cerror, cerror.Message);
            //Создаем четверку ошибок
            var message = exceptionDetail.CreateMessageFault();
            //Создаем сообщение с параметрами из исключения и кода
            fault = Message.CreateMessage(version, message, exceptionDetail.Action);
        }

        public bool HandleError(Exception error)
        {
            EventLog.WriteEntry(Source, error.Message, EventLogEntryType.Error, 1337);
            return true;
        }
    }
}
