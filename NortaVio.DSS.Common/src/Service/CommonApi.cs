/*
 * Defines the enumerations shared by the signing, request and user services as WCF data contract
 * types. Enums marked DataContract serialize each EnumMember by its member name, so renaming a
 * member changes the wire format. The numbers still matter to code that casts or stores them.
 * SignatureParams, SignatureInfoParams and RequestParams serve as dictionary keys whose values
 * travel as strings.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace NortaVio.DSS.Common.Service
{
    [DataContract]
    public enum SignatureType
    {
        /// <summary>
        /// Only XMLDSig is pinned to 0, and the following members take 1 to 5 in order, so
        /// inserting a member shifts every later number.
        /// </summary>
        [EnumMember]
        XMLDSig = 0,
        [EnumMember]
        GOST3410,
        [EnumMember]
        CAdES,
        [EnumMember]
        PDF,
        [EnumMember]
        MSOffice,
        [EnumMember]
        CMS
    }

    [DataContract]
    public enum SignatureParams
    {
        [EnumMember]
        TSPAddress,
        [EnumMember]
        CADESType,
        [EnumMember]
        PDFReason,
        [EnumMember]
        PDFLocation,
        [EnumMember]
        PDFFormat,
        [EnumMember]
        XMLDSigType,
        [EnumMember]
        Hash,
        [EnumMember]
        IsDetached,
        [EnumMember]
        PDFCertificationLevel,
        [EnumMember]
        XPath,
        [EnumMember]
        HashAlgorithm,
        [EnumMember]
        PdfSignatureSize,
        [EnumMember]
        CmsSignatureType,
        [EnumMember]
        OriginalDocument,
        [EnumMember]
        PdfSignatureAppearance,
        [EnumMember]
        PdfSignatureTemplateId,
        [EnumMember]
        SignatureIndex,
        [EnumMember]
        DataToBeSigned,
        [EnumMember]
        IncludeDtbs,
        [EnumMember]
        DropEvidences,
        [EnumMember]
        ContentEncoding,
        [EnumMember]
        DocumentInfo
    }

    [DataContract]
    public enum SignatureInfoParams
    {
        [EnumMember]
        CAdESType,
        [EnumMember]
        SigningTime,
        [EnumMember]
        LocalSigningTime,
        [EnumMember]
        DataToBeSigned
    }

    [DataContract]
    public enum PinCodeMode
    {
        [EnumMember]
        Required = 0,
        [EnumMember]
        Forbid = 1,
        [EnumMember]
        Allow = 2
    }

    [DataContract]
    public enum ServiceType
    {
        [EnumMember]
        Server = 1,
        [EnumMember]
        Client = 2,
        [EnumMember]
        ServerAndClient = 3
    }

    /// <summary>
    /// The Display names are the Russian labels shown for each value. NotSet is numbered 2 rather
    /// than 0, and its label marks the policy as managed per user.
    /// </summary>
    [DataContract]
    public enum MfaPolicy
    {
        [EnumMember]
        [Display(Name = "Выключена")]
        Off = 0,
        [EnumMember]
        [Display(Name = "Включена")]
        On = 1,
        [EnumMember]
        [Display(Name = "Не задана (управляется по пользователям)")]
        NotSet = 2
    }


    /// <summary>
    /// IdType and PasswordType carry no DataContract attribute, unlike the neighbouring enums.
    /// </summary>
    public enum IdType
    {
        Id = 0,
        Guid = 1
    }

    public enum PasswordType
    {
        Symbolic = 0,
        Phrase = 1
    }

    /// <summary>
    /// Keys for the requestParams dictionary of ISignService.CreateRequestEx, which, unlike
    /// CreateRequest, takes no separate ekus argument.
    /// </summary>
    [DataContract]
    public enum RequestParams
    {
        [EnumMember]
        RequestType,
        [EnumMember]
        ActiveCertPin,
        [EnumMember]
        ActiveCertId,
        [EnumMember]
        EkuString,
        [EnumMember]
        TemplateOid,
        [EnumMember]
        GroupId,
        [EnumMember]
        StartDate,
        [EnumMember]
        ExpirationDate,
        [EnumMember]
        ExtensionsData,
    }
}
