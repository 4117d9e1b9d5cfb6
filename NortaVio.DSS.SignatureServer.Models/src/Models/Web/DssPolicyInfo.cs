/*
 * Exposes DSSPolicy and DSSCAPolicy as read-only views for serialization. Most properties read
 * straight through to the wrapped policy on each access. The CA policy list and the EKU templates
 * are instead built once, in the constructors. DssPolicyInfo wraps each CA policy in a
 * DssCaPolicyInfo, and each of those turns every EKU template key/value entry into an EkuTemplate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace NortaVio.DSS.SignatureServer.Models.Web
{
    using Common.Service;

    public class DssCaPolicyInfo
    {
        private readonly DSSCAPolicy policy;

        public DssCaPolicyInfo(DSSCAPolicy policy)
        {
            this.policy = policy;

            // EkuTemplates is filled only here, so later changes to policy.EKUTemplates are not
            // seen, while the other properties always read the current policy.
            EkuTemplates = new List<EkuTemplate>();
            // A null policy or a null EKUTemplates collection throws NullReferenceException here.
            foreach (var item in this.policy.EKUTemplates)
            {
                // Each entry's key becomes the name; its value list is assigned by reference, so
                // the template and the policy share one list.
                this.EkuTemplates.Add(new EkuTemplate() { Name = item.Key, Ekus = item.Value });
            }
        }

        [DataMember]
        public int Id
        {
            get { return policy.ID; }
        }

        [DataMember]
        public string Name
        {
            get { return policy.Name; }
        }

        [DataMember]
        public bool Active
        {
            get { return policy.Active; }
        }

        [DataMember]
        public bool AllowUserMode
        {
            get { return policy.AllowUserMode; }
        }

        [DataMember]
        public bool SnChangesEnable
        {
            get { return policy.SNChangesEnable; }
        }

        /// <summary>
        /// Returns the policy's own list, so a caller that changes it changes the wrapped policy.
        /// </summary>
        [DataMember]
        public List<SubjectNameComponent> NamePolicy
        {
            get { return policy.NamePolicy; }
        }

        [DataMember]
        public List<EkuTemplate> EkuTemplates { get; }

        [DataMember]
        public DSSCAType CaType
        {
            get { return policy.CAType; }
        }
    }

    [DataContract]
    public class DssPolicyInfo
    {
        private readonly DSSPolicy policy;
        private List<DssCaPolicyInfo> authoritiesPolicy;

        public DssPolicyInfo(DSSPolicy policy)
        {
            this.policy = policy;

            // Takes a snapshot of CAPolicy at construction; a null CAPolicy makes Select throw
            // ArgumentNullException.
            this.authoritiesPolicy = this.policy.CAPolicy.Select(p => new DssCaPolicyInfo(p)).ToList();
        }

        [DataMember]
        public List<DssCaPolicyInfo> CaPolicy
        {
            get { return authoritiesPolicy; }
        }

        /// <summary>
        /// Unlike CaPolicy, this property and those after it return the wrapped policy's own
        /// objects, so later changes show through.
        /// </summary>
        [DataMember]
        public List<DSSCSPPolicy> CspsPolicy
        {
            get { return policy.CSPsPolicy; }
        }

        [DataMember]
        public IList<DSSAction> ActionPolicy
        {
            get { return policy.ActionPolicy; }
        }

        [DataMember]
        public PinCodeMode PinCodeMode
        {
            get { return policy.PinCodeMode; }
        }

        [DataMember]
        public IList<TspService> TspServices
        {
            get { return policy.TspServices; }
        }

        [DataMember]
        public MfaPolicy TransactionConfirmation
        {
            get { return policy.TransactionConfirmation; }
        }

        [DataMember]
        public IList<SignatureType> AllowedSignatureTypes
        {
            get
            {
                return policy.AllowedSignatureTypes;
            }
        }
    }
}
