/*
 * Declares two void delegate types for command callbacks, one parameterless and one variadic.
 */
namespace NortaVio.DSS.Common.Utils
{
    public delegate void CommandExecuteDelegate();
    public delegate void CommandExecuteWithParamsDelegate(params object[] p);
}
