/*
 * Records one failed name component: its position in the validated list and the error message.
 */
namespace NortaVio.DSS.Identity
{
    using System;

    public class RdnValidationError
    {
        public RdnValidationError(int index, string error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            Index = index;
            Error = error;
        }

        public int Index { get; }

        public string Error { get; }
    }
}
