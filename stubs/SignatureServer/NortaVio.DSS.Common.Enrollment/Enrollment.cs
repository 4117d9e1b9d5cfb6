// Stand-in for the signature server's enrollment library (NortaVio.DSS.Common.Enrollment): the enrolls
// (certificate authorities the server issues through) from its store, and their policy from the CA.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using NortaVio.DSS.Common.Enrollment.Enums;
using Newtonsoft.Json;

namespace NortaVio.DSS.Common.Enrollment.Enums
{
    public enum EnrollParam
    {
        /// <summary>Отпечаток сертификата аутентификации на УЦ.</summary>
        AuthCertHash,

        /// <summary>Адрес службы УЦ.</summary>
        Url,
    }
}

namespace NortaVio.DSS.Common.Enrollment
{
    public class EnrollTypeDescription
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    public class EnrollDescription
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public EnrollTypeDescription TypeDescription { get; set; }

        public Dictionary<EnrollParam, string> Settings { get; set; } = new Dictionary<EnrollParam, string>();
    }

    public interface IEnrollStore
    {
        IEnumerable<EnrollDescription> GetEnrollDescriptions();
    }

    /// <summary>Политика УЦ.</summary>
    public class EnrollPolicy
    {
        public int ID { get; set; }

        public bool Active { get; set; }
    }

    /// <summary>Подключение к УЦ.</summary>
    public class EnrollmentObject
    {
        private readonly EnrollDescription description;

        public EnrollmentObject(EnrollDescription description)
        {
            this.description = description;
        }

        /// <summary>Запрашивает политику у УЦ (GET {Url}/policy, JSON).</summary>
        public EnrollPolicy GetPolicy()
        {
            using (var client = new WebClient())
            {
                var policy = JsonConvert.DeserializeObject<EnrollPolicy>(client.DownloadString(description.Settings[EnrollParam.Url].TrimEnd('/') + "/policy"));
                policy.ID = description.Id;
                return policy;
            }
        }
    }
}

namespace NortaVio.DSS.Common.Enrollment.Managers
{
    public class EnrollManager
    {
        private readonly IEnrollStore store;
        private readonly TraceSource trace;
        private List<EnrollDescription> enrolls;

        public EnrollManager(IEnrollStore store, TraceSource trace, TraceSource eventLog, object cache = null, object notifier = null)
        {
            this.store = store;
            this.trace = trace;
        }

        public List<EnrollDescription> EnrollDescriptions => enrolls ?? (enrolls = store.GetEnrollDescriptions().ToList());

        public bool InitializeEnrolls()
        {
            try
            {
                enrolls = store.GetEnrollDescriptions().ToList();
                return true;
            }
            catch (Exception e)
            {
                trace?.TraceEvent(TraceEventType.Error, 0, e.ToString());
                return false;
            }
        }

        public EnrollmentObject GetEnrollmentObject(int id)
        {
            return new EnrollmentObject(EnrollDescriptions.Single(e => e.Id == id && e.IsEnabled));
        }
    }
}
