/*
 * Tracks when a cache should next be invalidated. Reset, which the ExpirationTimeOut setter also
 * calls, sets NextInvalidate to now plus the timeout.
 */
namespace NortaVio.DSS.Identity
{
    using System;

    public class CacheProperties
    {
        private TimeSpan expirationTimeOut;

        public CacheProperties()
        {
            // The setter's Reset skips MaxValue, so NextInvalidate has to be set explicitly on the
            // next line.
            ExpirationTimeOut = TimeSpan.MaxValue;
            NextInvalidate = DateTime.MaxValue;
        }

        public TimeSpan ExpirationTimeOut
        {
            get
            {
                return expirationTimeOut;
            }

            set
            {
                expirationTimeOut = value;
                Reset();
            }
        }

        public DateTime NextInvalidate
        {
            get;
            private set;
        }

        public void Reset()
        {
            // MaxValue means the cache never expires, and NextInvalidate keeps whatever value it
            // already had.
            if (expirationTimeOut == TimeSpan.MaxValue)
            {
                return;
            }

            NextInvalidate = DateTime.Now.Add(expirationTimeOut);
        }

    }

}
