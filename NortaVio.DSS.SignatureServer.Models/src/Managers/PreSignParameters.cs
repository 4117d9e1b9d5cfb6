/*
 * Required pre-sign parameters are looked up by PreSignParams key and returned only when both the
 * key and a non-null value are present.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Managers
{
    public class PreSignParameters
    {
        public PreSignParameters()
        {
            parameters = new Dictionary<PreSignParams, object>();
        }

        public Dictionary<PreSignParams, object> parameters { get; set; }

        public object GetParameter(PreSignParams key)
        {
            object value = null;
            // A missing key throws KeyNotFoundException and a key stored with null throws
            // ArgumentException, so callers can tell the two cases apart.
            if (!parameters.TryGetValue(key, out value))
            {
                throw new KeyNotFoundException(String.Format("Не задан обязательный параметр подписи: [{0}]", key));
            }
            if (value == null)
                throw new ArgumentException(String.Format("Не задано значение обязательного параметра подписи: [{0}]", key));
            return value;
        }
    }
}
