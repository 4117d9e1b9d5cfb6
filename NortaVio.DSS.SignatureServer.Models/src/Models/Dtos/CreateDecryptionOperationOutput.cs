// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    /// Cхема ответа на запрос на создание операции расшифрования
    /// </summary>
	public class CreateDecryptionOperationOutput
        : CreateSignServerOperationOutput<BinaryOperationResult>
	{
	}
}
