using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VeldaVik.Common.Api.Utils
{
    /// <summary>
    /// Reads the value when the token has the shape of T; the API sends false, "" or [] for an absent one.
    /// </summary>
    public class OptionalObjectConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            // Any token of another shape, such as false where an object is expected, yields
            // default(T) instead of throwing.
            if (token.Type == GetShape())
            {
                return token.ToObject<T>();
            }

            return default(T);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        private static JTokenType GetShape()
        {
            if (typeof(T).IsArray)
            {
                return JTokenType.Array;
            }

            // Anything neither array nor string is expected as a JSON object, so a number or
            // boolean T always reads as default.
            return typeof(T) == typeof(string) ? JTokenType.String : JTokenType.Object;
        }
    }
}
