namespace NortaVio.DSS.Common.Utils.Configuration
{
    /// <summary>
    /// Менеджер конфигурации, публикующий конечные точки сервиса.
    /// </summary>
    public interface IEndpointConfigurationProvider
    {
        EndpointManager EndpointManager { get; }
    }
}
