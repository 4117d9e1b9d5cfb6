using NortaVio.DSS.Common.Service;

// ReSharper disable CheckNamespace
namespace NortaVio.DSS.SignatureServer.Models.Dtos
    // ReSharper restore CheckNamespace
{
    /// <summary>
    /// Схема ответа на создание запроса
    /// </summary>
	public class CreateCertificateRequestOperationOutput: CreateSignServerOperationOutput<DSSCertRequestEx>
	{
	}
}
