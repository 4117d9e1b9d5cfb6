using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace NortaVio.DSS.SignatureServer.Managers.INortaVioCA20Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecGroupRecordListResponse", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetSecGroupRecordListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string GetSecGroupRecordListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public int resultCount;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public int totalRowCount;
        
        public GetSecGroupRecordListResponse() {
        }
        
        public GetSecGroupRecordListResponse(string GetSecGroupRecordListResult, int resultCount, int totalRowCount) {
            this.GetSecGroupRecordListResult = GetSecGroupRecordListResult;
            this.resultCount = resultCount;
            this.totalRowCount = totalRowCount;
        }
    }
}
