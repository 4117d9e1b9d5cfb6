/*
 * Names formatter parameters: header, XSLT text or file, connection string and maximum message
 * size, valued 0 to 4.
 */
namespace NortaVio.DSS.Common.Notification.Enums
{
    public enum FormatterParameters
    {
        Header,
        XSLT,
        XSLT_File,
        ConnectionString,
        MaxMessageSize
    }
}
