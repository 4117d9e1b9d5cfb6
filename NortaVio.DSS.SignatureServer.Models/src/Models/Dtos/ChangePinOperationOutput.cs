// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    /// Cхема ответа на запрос на изменение пароля
    /// </summary>
    public class ChangePinOperationOutput : CreateSignServerOperationOutput<NoResult>
    {
    }
}
