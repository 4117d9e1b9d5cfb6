using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace NortaVio.DSS.SignatureServer.Managers.INortaVioCA20Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFolderRecordList", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetFolderRecordListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string parentFolderId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public string sortColumn;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public bool ascending;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=3)]
        public string filterColumn;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=4)]
        public object filterValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=5)]
        public int filterOperator;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=6)]
        public int startNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=7)]
        public int count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=8)]
        public bool fetchTotalRowCount;
        
        public GetFolderRecordListRequest() {
        }
        
        public GetFolderRecordListRequest(string parentFolderId, string sortColumn, bool ascending, string filterColumn, object filterValue, int filterOperator, int startNumber, int count, bool fetchTotalRowCount) {
            this.parentFolderId = parentFolderId;
            this.sortColumn = sortColumn;
            this.ascending = ascending;
            this.filterColumn = filterColumn;
            this.filterValue = filterValue;
            this.filterOperator = filterOperator;
            this.startNumber = startNumber;
            this.count = count;
            this.fetchTotalRowCount = fetchTotalRowCount;
        }
    }
}
