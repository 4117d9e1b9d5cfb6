// Message contracts of RegAuthLegacyContract that the generated proxy lacked; same shape as GetRevRequestRecordList.
namespace NortaVio.DSS.SignatureServer.Managers.INortaVioCA20Service {
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRegRequestRecordList", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetRegRequestRecordListRequest {
        /// <summary>
        /// With IsWrapped the whole body is one GetRegRequestRecordList element in the registration
        /// namespace, and each field becomes a child element named exactly as the field, so
        /// renaming folderId or any sibling changes the XML the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string folderId;
        /// <summary>
        /// Order fixes the sequence of child elements on the wire, from folderId at 0 to
        /// fetchTotalRowCount at 9; changing these numbers changes the element order the service
        /// receives, even if the C# field order stays the same.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public string regRequestStatus;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public string sortColumn;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=3)]
        public bool ascending;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=4)]
        public string filterColumn;
        /// <summary>
        /// filterValue is declared as object, so the XML written for it depends on the runtime type
        /// of the value stored here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=5)]
        public object filterValue;
        /// <summary>
        /// filterOperator travels as a plain int, and nothing in this class checks its range.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=6)]
        public int filterOperator;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=7)]
        public int startNumber;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=8)]
        public int count;
        /// <summary>
        /// fetchTotalRowCount is the last element, at Order 9; a new member needs an Order value
        /// that keeps this sequence intact.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=9)]
        public bool fetchTotalRowCount;

        /// <summary>
        /// Leaves every field at its default (null strings, false, 0), so a message built this way
        /// sends those values unless fields are set afterwards.
        /// </summary>
        public GetRegRequestRecordListRequest() {
        }

        /// <summary>
        /// The ten arguments come in the same order as the Order values, and each is stored
        /// unchanged with no null or range checks; for example, startNumber 0 with count 50 is sent
        /// just as given.
        /// </summary>
        public GetRegRequestRecordListRequest(string folderId, string regRequestStatus, string sortColumn, bool ascending, string filterColumn, object filterValue, int filterOperator, int startNumber, int count, bool fetchTotalRowCount) {
            this.folderId = folderId;
            this.regRequestStatus = regRequestStatus;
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRegRequestRecordListResponse", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetRegRequestRecordListResponse {
        /// <summary>
        /// The reply is read from a GetRegRequestRecordListResponse wrapper:
        /// GetRegRequestRecordListResult comes first, then resultCount and totalRowCount, following
        /// Order 0 to 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string GetRegRequestRecordListResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public int resultCount;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public int totalRowCount;

        public GetRegRequestRecordListResponse() {
        }

        /// <summary>
        /// Each parameter has the same name as its field and hides it, so the assignments go
        /// through this to reach the fields.
        /// </summary>
        public GetRegRequestRecordListResponse(string GetRegRequestRecordListResult, int resultCount, int totalRowCount) {
            this.GetRegRequestRecordListResult = GetRegRequestRecordListResult;
            this.resultCount = resultCount;
            this.totalRowCount = totalRowCount;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCertRequestRecordList", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetCertRequestRecordListRequest {
        /// <summary>
        /// Has the same shape as the registration-request list, with the GetCertRequestRecordList
        /// wrapper in the same namespace and certRequestStatus at Order 1 in place of
        /// regRequestStatus; the other nine elements keep their names and positions.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string folderId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public string certRequestStatus;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public string sortColumn;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=3)]
        public bool ascending;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=4)]
        public string filterColumn;
        /// <summary>
        /// As in the other requests, the runtime type of filterValue decides the XML written for
        /// it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=5)]
        public object filterValue;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=6)]
        public int filterOperator;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=7)]
        public int startNumber;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=8)]
        public int count;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=9)]
        public bool fetchTotalRowCount;

        /// <summary>
        /// Defaults apply here as well: null strings, false for ascending and fetchTotalRowCount,
        /// and 0 for the numbers.
        /// </summary>
        public GetCertRequestRecordListRequest() {
        }

        /// <summary>
        /// Arguments map one to one onto fields in Order sequence; swapping two string arguments,
        /// such as folderId and certRequestStatus, still compiles and sends each value under the
        /// other element's name.
        /// </summary>
        public GetCertRequestRecordListRequest(string folderId, string certRequestStatus, string sortColumn, bool ascending, string filterColumn, object filterValue, int filterOperator, int startNumber, int count, bool fetchTotalRowCount) {
            this.folderId = folderId;
            this.certRequestStatus = certRequestStatus;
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCertRequestRecordListResponse", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetCertRequestRecordListResponse {
        /// <summary>
        /// GetCertRequestRecordListResult is the first body element of the
        /// GetCertRequestRecordListResponse wrapper, followed by resultCount and totalRowCount.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string GetCertRequestRecordListResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public int resultCount;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public int totalRowCount;

        public GetCertRequestRecordListResponse() {
        }

        /// <summary>
        /// This constructor is for building a response object in code instead of reading it from
        /// XML; the three values are stored unchanged.
        /// </summary>
        public GetCertRequestRecordListResponse(string GetCertRequestRecordListResult, int resultCount, int totalRowCount) {
            this.GetCertRequestRecordListResult = GetCertRequestRecordListResult;
            this.resultCount = resultCount;
            this.totalRowCount = totalRowCount;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserRecordList", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetUserRecordListRequest {
        /// <summary>
        /// The user-list request uses the GetUserRecordList wrapper, with userStatus at Order 1;
        /// the remaining elements match the other two requests name for name and position for
        /// position.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string folderId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public string userStatus;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public string sortColumn;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=3)]
        public bool ascending;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=4)]
        public string filterColumn;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=5)]
        public object filterValue;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=6)]
        public int filterOperator;
        /// <summary>
        /// startNumber, count and fetchTotalRowCount are plain values with no limits set by this
        /// class, so negative numbers are sent as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=7)]
        public int startNumber;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=8)]
        public int count;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=9)]
        public bool fetchTotalRowCount;

        public GetUserRecordListRequest() {
        }

        /// <summary>
        /// Copies each argument into the field of the same name; the class holds no other state.
        /// </summary>
        public GetUserRecordListRequest(string folderId, string userStatus, string sortColumn, bool ascending, string filterColumn, object filterValue, int filterOperator, int startNumber, int count, bool fetchTotalRowCount) {
            this.folderId = folderId;
            this.userStatus = userStatus;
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserRecordListResponse", WrapperNamespace="http://nortavio.ru/pki/registration/service/2010/03", IsWrapped=true)]
    public partial class GetUserRecordListResponse {
        /// <summary>
        /// GetUserRecordListResult is declared as string, so the content the service returns in it
        /// is passed on as raw text and is not parsed here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=0)]
        public string GetUserRecordListResult;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=1)]
        public int resultCount;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://nortavio.ru/pki/registration/service/2010/03", Order=2)]
        public int totalRowCount;

        public GetUserRecordListResponse() {
        }

        /// <summary>
        /// Stores the three response values unchanged, in the same order as their Order values.
        /// </summary>
        public GetUserRecordListResponse(string GetUserRecordListResult, int resultCount, int totalRowCount) {
            this.GetUserRecordListResult = GetUserRecordListResult;
            this.resultCount = resultCount;
            this.totalRowCount = totalRowCount;
        }
    }

    /// <summary>
    /// Сведения об ошибке сервера (деталь SOAP fault в схеме SOAP Toolkit).
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
    public partial class errorInfo {
        /// <summary>
        /// errorInfo is a data contract in the SOAP Toolkit fault-detail namespace; Order puts
        /// returnCode before serverErrorInfo, and the property names, lowercase as written, are the
        /// element names.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string returnCode { get; set; }

        /// <summary>
        /// serverErrorInfo is a nested data contract in the same namespace; when the fault detail
        /// lacks it, the property stays null, so code reading description or source has to check it
        /// first.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public serverErrorInfo serverErrorInfo { get; set; }
    }

    /// <summary>
    /// Описание ошибки, сформированное сервером.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.microsoft.com/soap-toolkit/faultdetail/error/")]
    public partial class serverErrorInfo {
        /// <summary>
        /// Order puts description before source; both are plain strings with no further structure
        /// imposed here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public string description { get; set; }

        /// <summary>
        /// source is the second element and stays null when the detail does not contain it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string source { get; set; }
    }
}
