using System;
using System.Collections;

namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Простой менеджер транзакций
    /// </summary>
    /// <exception cref="Exception"/>
    public class DSSTransactionManager: IDisposable
    {
        // по умочанию - откатываем при ошибках
        private bool continueOnError;

        /// <summary>
        /// Undo steps run in reverse order of registration, so the last completed step is undone
        /// first.
        /// </summary>
        private Stack cmdStack = new Stack();

        /// <summary>
        /// With this constructor continueOnError is false, so the first failing undo step stops the
        /// rollback and propagates.
        /// </summary>
        public DSSTransactionManager()
        {
            // Rollback is on by default. After the guarded work succeeds, the caller sets
            // EnableRollback to false so that Dispose leaves the changes in place.
            EnableRollback = true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="continueOnError">Флаг определяет нужно ли при ошибках после первой ошибки прерывать откат.
        /// Если true, то будет выполнт полный откат</param>
        public DSSTransactionManager(bool continueOnError)
        {
            EnableRollback = true;
            this.continueOnError = continueOnError;
        }

        /// <summary>
        /// Флаг определяет нужно ли выполнять откат
        /// </summary>
        public bool EnableRollback { get; set; }

        /// <summary>
        /// Добавление метода без параметров
        /// </summary>
        /// <param name="cmd">Метод выполняющий операцию</param>
        public void Push(CommandExecuteDelegate cmd)
        {
            cmdStack.Push(cmd);
        }

        /// <summary>
        /// Добавление выполняемого метода
        /// </summary>
        /// <param name="cmd">Метод выполняющий операцию</param>
        /// <param name="parameters">Параметры для метода</param>
        public void Push(CommandExecuteWithParamsDelegate cmd, params object[] parameters)
        {
            var wrapper = new DelegateWithParamsWrapper();
            wrapper.command = cmd;
            wrapper.parameters = parameters;
            cmdStack.Push(wrapper);
        }

        /// <summary>
        /// Осуществляет отмену результатов, произведенных в результатах методов, добавленных в менеджер транзакций.
        /// </summary>
        public void Dispose()
        {
            // With rollback disabled, Dispose returns and the registered steps stay on the stack
            // unused.
            if (!EnableRollback)
                return;

            // бежим по стеку
            while (cmdStack.Count != 0)
            {
                // ... с попыткой отмены модификаций в каждом методе
                try
                {
                    // The step is popped before it runs, so one that throws is not retried by the
                    // same loop.
                    var cmd = cmdStack.Pop();
                    if (cmd is CommandExecuteDelegate)
                    {
                        (cmd as CommandExecuteDelegate)();
                    }
                    else if (cmd is DelegateWithParamsWrapper)
                    {
                        var wrapper = cmd as DelegateWithParamsWrapper;
                        wrapper.command.Invoke(wrapper.parameters);
                    }
                    else
                    {
                        throw new InvalidCastException(string.Format("DSSTransactionManager: тип делегата не поддерживается: {0}", cmd.GetType().FullName));
                    }
                }
                catch (Exception e)
                {
                    // With continueOnError true, every step is attempted and failures are
                    // swallowed. Otherwise the first failure leaves Dispose with the remaining
                    // steps still stacked.
                    if (!continueOnError) throw e;
                }
            }
        }

        /// <summary>
        /// Класс для хранения информации о методе, 
        /// которые выполняет операцию с параметрами.
        /// </summary>
        class DelegateWithParamsWrapper
        {
            // ссылки на метод, совершающий операцию
            public CommandExecuteWithParamsDelegate command;

            // его параметры
            public object[] parameters;

        }
    }
}
