/*
 * Lets a plugin receive a logger after it is created; notification and verify plugins take
 * different logger interfaces.
 */
namespace NortaVio.DSS.Common.Plugins
{
    public interface IDSSPluginLoggable
    {
        void AttachPluginLogger(INotificationPluginEventLog logger);
    }
    public interface IDSSVerifyPluginLoggable
    {
        void AttachPluginLogger(IVerifyPluginLogger logger);
    }

}
