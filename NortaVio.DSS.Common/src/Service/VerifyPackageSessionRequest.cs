/*
 * Names the documents to verify by id instead of sending their content, and reuses
 * VerifyPackageRequest for the settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public class VerifyPackageSessionRequest
    {
        [DataMember]
        public IList<string> DocumentIds;

        [DataMember]
        public VerifyPackageRequest CustomParams;
    }
}
