using System;
using System.IO;
using System.Security.Claims;

namespace NortaVio.DSS.Common.Utils.Extensions
{
    /// <summary>
    /// Base64-представление <see cref="ClaimsIdentity"/> (двоичная форма WriteTo / ClaimsIdentity(BinaryReader)).
    /// </summary>
    public static class ClaimsIdentityExtensions
    {
        public static string ToBase64String(this ClaimsIdentity identity)
        {
            using (var mem = new MemoryStream())
            using (var writer = new BinaryWriter(mem))
            {
                identity.WriteTo(writer);
                writer.Flush();
                return Convert.ToBase64String(mem.ToArray());
            }
        }

        public static ClaimsIdentity From64String(this string base64)
        {
            using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(base64))))
            {
                return new ClaimsIdentity(reader);
            }
        }
    }
}
