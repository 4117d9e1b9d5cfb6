namespace NortaVio.DSS.Common.Utils
{
    /// <summary>
    /// Объект, который регистрирует свои шаги отката в менеджере транзакций.
    /// </summary>
    public interface ITransactions
    {
        void Attach(DSSTransactionManager transMgr);
    }
}
