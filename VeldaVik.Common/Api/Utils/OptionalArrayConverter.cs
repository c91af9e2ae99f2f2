/*
 * Reads a JSON array into T[], converting each child with ToObject<T>(); any other token, such as
 * an object, string or false, yields null instead of a deserialization error.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VeldaVik.Common.Api.Utils
{
    public class OptionalArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            if (token.Type == JTokenType.Array)
            {
                return token.Children().Select(q => q.ToObject<T>()).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Writing passes the value straight to the serializer, with no special case for null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
