using System;
using NortaVio.DSS.MonitoringTool.Controller.Properties;
using System.ServiceProcess;
using System.Collections.Generic;

namespace NortaVio.DSS.MonitoringTool.Controller.Actions
{
    /// <summary>
    /// Класс, реализующий действия со службой мониторинга инфраструктуры
    /// </summary>
    internal class HealthMonotorServiceActions : LongRunActionBase
    {
        /// <summary>
        /// Действия с службой мониторинга инфраструктуры
        /// </summary>
        internal enum Action
        {
            /// <summary>
            /// Запуск службы мониторинга если она не запущена
            /// </summary>
            Start,

            /// <summary>
            /// Остановка службы мониторинга если она запущена
            /// </summary>
            Stop,

            /// <summary>
            /// Перезапуск службы мониторинга
            /// </summary>
            Restart,

            /// <summary>
            /// Перезагрузка конфигурации
            /// </summary>
            ReloadConfig
        }

        /// <summary>
        /// Имя службы мониторинга инфраструктуры
        /// </summary>
        private const string serviceName = "DssHealthMonitor";

        /// <summary>
        /// Таймаут выполнения действия
        /// </summary>
        private readonly TimeSpan timeOut = new TimeSpan(0, 3, 0);

        /// <summary>
        /// Действие, которое необходимо выполнить с службой мониторинга
        /// </summary>
        private Action action;

        /// <summary>
        /// Заголовки диалоговых окон действий с службой
        /// </summary>
        private readonly Dictionary<Action, string> titles =
            new Dictionary<Action, string>
                {
                    { Action.Restart, "Перезапуск службы" },
                    { Action.Start, "Запуск службы" },
                    { Action.Stop, "Остановка службы" },
                    { Action.ReloadConfig, "Обновление конфигурации" }
                };

        /// <summary>
        /// Заголовок окна ожидания завершения действия
        /// </summary>
        protected override string Title
        {
            get
            {   
                // Values absent from titles still get a readable caption.
                if (this.titles.ContainsKey(this.action))
                {
                    return this.titles[this.action];
                }
                else
                {
                    return string.Format("Неизвестное действие {0}", this.action);
                }
            }
        }

        /// <summary>
        /// Можно ли отменить действие
        /// </summary>
        protected override bool CanCancel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Необходимо ли выводить информацию о успешном завершении действия 
        /// в специализированном диалоговом окне
        /// </summary>
        protected override bool ShowSuccessMessageBox
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="action">Действие, которое необходимо выполнить с службой мониторинга</param>
        /// <param name="parentWndHwnd">Handle родительского окна</param>
        internal HealthMonotorServiceActions(Action action, IntPtr parentWndHwnd)
            : base(parentWndHwnd)
        {
            this.action = action;
        }

        /// <summary>
        /// Выполнение действия со службой мониторинга
        /// </summary>
        protected override void DoAction()
        {
            ServiceController controller;

            try
            {
                controller = new ServiceController(serviceName);
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("Не удалось найти службу [{0}]", serviceName), exc);
            }

            switch (this.action)
            {
                case Action.Start:
                    // Any status but Running, including pending states, leads to Start, and a
                    // failing Start is wrapped by StartService.
                    if (controller.Status != ServiceControllerStatus.Running)
                    {
                        StartService(controller);
                    }
                    ;
                    break;
                case Action.Stop:
                    // Any status but Stopped, including pending states, leads to Stop.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        StopService(controller);
                    }
                    ;
                    break;
                case Action.Restart:
                    // StopService waits for Stopped before returning, so Start is never issued
                    // while the service is still stopping. An already stopped service is only
                    // started.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        StopService(controller);
                    }

                    StartService(controller);
                    break;
                case Action.ReloadConfig:
                    // The command is sent only to a running service. In any other state this
                    // action does nothing and reports no error.
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        // Custom control codes must lie in the range 128–255, and what happens on
                        // this code is decided by the service's own handler.
                        SendSignal(controller, 128);
                    }
                    
                    break;
                default:
                    throw new ArgumentException(string.Format("Неизвестное действие [{0}]", action));
            }
        }

        /// <summary>
        /// Остановка службы
        /// </summary>
        /// <param name="controller">Контроллер службы</param>
        private void StopService(ServiceController controller)
        {
            try
            {
                controller.Stop();
                // If Stopped is not reached within timeOut (three minutes), WaitForStatus throws
                // System.ServiceProcess.TimeoutException, which is wrapped below as
                // InvalidOperationException.
                controller.WaitForStatus(ServiceControllerStatus.Stopped, timeOut);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException("Не удалось остановить службу", exc);
            }
        }

        /// <summary>
        /// Запуск службы
        /// </summary>
        /// <param name="controller">Контроллер службы</param>
        private void StartService(ServiceController controller)
        {
            try
            {
                controller.Start();
                // The same three-minute limit applies to reaching Running, and a timeout is
                // wrapped the same way.
                controller.WaitForStatus(ServiceControllerStatus.Running, timeOut);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException("Не удалось запустить службу", exc);
            }
        }

        /// <summary>
        /// Отправка команды в службу 
        /// </summary>
        /// <param name="controller">Контроллер службы</param>
        /// <param name="command">Команда</param>
        private void SendSignal(ServiceController controller, int command)
        {
            // Unlike start and stop, errors from ExecuteCommand reach the caller unwrapped.
            controller.ExecuteCommand(command);
        }
    }
}
