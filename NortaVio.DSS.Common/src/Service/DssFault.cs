/*
 * Serializable error entry carrying a single message that is set once at construction.
 */
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class DssFault
    {
        public DssFault(string message)
        {
            Message = message;
        }

        [DataMember]
        public string Message { get; private set; }
    }
}
