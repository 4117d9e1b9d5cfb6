/*
 * Input for the post-sign step: a cache object id, the signature value bytes, and the signature
 * type with its parameters keyed by SignatureParams.
 */
using System.Collections.Generic;
using NortaVio.DSS.Common.Service;

namespace NortaVio.DSS.SignatureServer.Models
{
    public class PostSignInput
    {
        public string CacheObjectId { get; set; }
        public byte[] SignatureValue { get; set; }
        public SignatureType SignatureType { get; set; }
        public Dictionary<SignatureParams, string> SignatureParams { get; set; }
    }
}
