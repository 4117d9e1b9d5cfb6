/*
 * Holds properties of a CryptoAPI provider, such as its name, type, supported algorithm list,
 * ImplType and key increments, with no behaviour of its own.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using NortaVio.DSS.Common.Cryptography.Enums;
using NortaVio.DSS.Common.Utils;
using NortaVio.DSS.Common.Utils.Native;

namespace NortaVio.DSS.Common.Cryptography.Native
{
    public class CApiProviderParameters
    {
        public string ProviderName { get; set; }
        public int ProviderType { get; set; }
        public List<PROV_ENUMALGS_EX> AlgIdsInfo { get; set; }
        public int ImplType { get; set; }
        public int ExKeyIncrement { get; set; }
        public int SigKeyIncrement { get; set; }
    }
}
