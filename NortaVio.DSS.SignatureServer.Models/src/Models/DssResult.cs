/*
 * Operation<T> wraps a result of type T with an id, status, error text, expiration value and the
 * user's login, realm and id; T is either a list of per-document BinaryResult entries or the empty
 * NoResult when there is no payload.
 */
using System;
using System.Collections.Generic;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class BinaryOperationResult
    {
        public IList<BinaryResult> ProcessedDocuments { get; set; }
    }

    public class NoResult
    {
    }

    public class Operation<TOperationResult>
    {
        public String Id { get; set; }

        public TOperationResult Result { get; set; }

        public String Status { get; set; }
        public String Error { get; set; }
        public String ErrorDescription { get; set; }

        public Int64 ExpirationDate { get; set; }

        public String UserLogin { get; set; }
        public String UserRealm { get; set; }
        public String UserId { get; set; }
    }
}
