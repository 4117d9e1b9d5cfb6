namespace NortaVio.DSS.SignatureServer.Validation
{
    /// <summary>
    /// Запрос к конечной точке сервиса, который проходит проверку перед выполнением.
    /// </summary>
    public interface IValidatableEndpointRequest
    {
    }
}
