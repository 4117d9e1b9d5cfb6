using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace NortaVio.DSS.SignatureServer.Managers.INortaVioCA20Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCertificateRecordListResponse", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetCertificateRecordListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string GetCertificateRecordListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public int resultCount;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public int totalRowCount;
        
        public GetCertificateRecordListResponse() {
        }
        
        public GetCertificateRecordListResponse(string GetCertificateRecordListResult, int resultCount, int totalRowCount) {
            this.GetCertificateRecordListResult = GetCertificateRecordListResult;
            this.resultCount = resultCount;
            this.totalRowCount = totalRowCount;
        }
    }
}
