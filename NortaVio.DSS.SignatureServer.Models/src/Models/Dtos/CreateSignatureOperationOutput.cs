namespace NortaVio.DSS.SignatureServer.Models.Dtos
{
    /// <summary>
    ///     Cхема ответа на запрос на создание операции подписи
    /// </summary>
    public class CreateSignatureOperationOutput : CreateSignServerOperationOutput<BinaryOperationResult>
    {
    }
}
