/*
 * A page row that runs one processing helper and publishes its outcome through Result.
 * InitActionFailedHelper stands in for a helper that could not be created, so the row still runs
 * and shows that error.
 */
using System.ComponentModel;

namespace NortaVio.DSS.Bootstrapper.Common
{
    /// <summary>
    /// Строка страницы обработки: выполняет свое действие и показывает его итог.
    /// </summary>
    public class ProcessInstanceViewItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by subclasses; Process needs it to be non-null.
        /// </summary>
        protected ProcessServiceInstanceHelperBase processHelper;
        private bool? result;

        public ProcessInstanceViewItem(string descr)
        {
            Description = descr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description { get; private set; }
        public string ErrorMessage { get; private set; }
        public string AdditionalInfoMessage { get; private set; }

        /// <summary>
        /// null, пока действие не выполнено.
        /// </summary>
        public bool? Result
        {
            get { return result; }
            private set
            {
                result = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Result"));
                }
            }
        }

        /// <summary>
        /// The messages are copied before Result is set, so a listener reacting to the Result
        /// change already reads the new ErrorMessage and AdditionalInfoMessage, which raise no
        /// change event of their own.
        /// </summary>
        public void Process()
        {
            processHelper.Process();
            ErrorMessage = processHelper.ErrorMessage;
            AdditionalInfoMessage = processHelper.AdditionalInfo;
            Result = processHelper.IsSucceeded;
        }
    }

    /// <summary>
    /// Занимает место действия, которое не удалось создать: выполнение сообщает исходную ошибку.
    /// </summary>
    public class InitActionFailedHelper : ProcessServiceInstanceHelperBase
    {
        private readonly System.Exception exception;

        public InitActionFailedHelper(System.Exception e)
        {
            exception = e;
        }

        protected override void ProcessInstance()
        {
            // Only ErrorMessage is set, built from the stored exception by the base class's
            // FormatErrorMessage.
            ErrorMessage = FormatErrorMessage(exception);
        }
    }
}
