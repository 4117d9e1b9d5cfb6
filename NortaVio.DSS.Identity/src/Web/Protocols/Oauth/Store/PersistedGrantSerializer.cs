/*
 * Converts token or grant objects to JSON and back with Json.NET, using two converters for claim
 * types. A ClaimsPrincipal is written as one string from its identity's ToBase64String extension
 * and rebuilt with From64String. A Claim is written through its own binary WriteTo into a memory
 * buffer, stored as base64, and rebuilt with the Claim(BinaryReader) constructor. Both converters
 * are registered once in the constructor and reused by every call.
 */
using System;
using System.IO;
using System.Security.Claims;
using System.Security.Principal;
using NortaVio.DSS.Common.Utils.Extensions;
using Newtonsoft.Json;

namespace NortaVio.DSS.Identity.Web.Protocols.Oauth.Store
{
    public class PersistedGrantSerializer
    {
        private readonly JsonSerializerSettings serializerSettings;

        private class ClaimsPrincipalJsonConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Only the principal's primary Identity is written, and further identities are
                // dropped. An identity that is not a ClaimsIdentity throws InvalidCastException
                // here.
                var claimsPrincipal = (ClaimsPrincipal)value;
                var identity = (ClaimsIdentity)claimsPrincipal.Identity;

                serializer.Serialize(writer, identity.ToBase64String());
            }

            public override object ReadJson(JsonReader reader, Type objectType, 
                object existingValue, JsonSerializer serializer)
            {
                // A JSON null comes back as a null string, so the principal deserializes to null
                // instead of failing.
                var base64 = (string)serializer.Deserialize(reader);
                if (base64 == null)
                {
                    return null;
                }

                var identity = base64.From64String();
                var claimsPrincipal = new ClaimsPrincipal(identity);
                return claimsPrincipal;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ClaimsPrincipal);
            }
        }

        private class ClaimsJsonConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, 
                JsonSerializer serializer)
            {
                var simpleClaim = (Claim)value;

                using (var mem = new MemoryStream())
                using (var binaryWriter = new BinaryWriter(mem))
                {
                    simpleClaim.WriteTo(binaryWriter);
                    // Flushing before ToArray makes sure every byte the writer buffered is in the
                    // stream.
                    binaryWriter.Flush();
                    var buffer = mem.ToArray();
                    serializer.Serialize(writer, Convert.ToBase64String(buffer));
                }
            }

            public override object ReadJson(JsonReader reader, Type objectType, 
                object existingValue, JsonSerializer serializer)
            {
                var base64 = (string)serializer.Deserialize(reader);
                if (base64 == null)
                {
                    return null;
                }

                // Malformed base64 throws FormatException, and ConvertFromJson's catch turns that
                // into a default result.
                var buffer = Convert.FromBase64String(base64);

                using (MemoryStream memStream = new MemoryStream(buffer))
                using (var binaryReader = new BinaryReader(memStream))
                {
                    return new Claim(binaryReader);
                }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Claim);
            }
        }

        public PersistedGrantSerializer()
        {
            // CanConvert compares exact types, so subclasses of Claim or ClaimsPrincipal skip
            // these converters.
            serializerSettings = new JsonSerializerSettings();
            serializerSettings.Converters.Add(new ClaimsPrincipalJsonConverter());
            serializerSettings.Converters.Add(new ClaimsJsonConverter());
        }

        public virtual string ConvertToJson<TToken>(TToken token)
        {
            return JsonConvert.SerializeObject(token, serializerSettings);
        }

        public virtual TToken ConvertFromJson<TToken>(string json)
        {
            try
            {
                // Any failure, such as null or malformed JSON or bad claim data, returns
                // default(TToken), which is null for reference types, so a failed parse looks the
                // same as a stored null.
                return JsonConvert.DeserializeObject<TToken>(json, serializerSettings);
            }
            catch
            {
                return default(TToken);
            }
        }
    }
}
