using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Reads a list or an array of T that may arrive as a single object instead of an array; the
    /// single object is wrapped into a one-item list or array. Attach it to a property only.
    /// </summary>
    public class SingleValueArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            if (reader.TokenType == JsonToken.StartArray)
                return serializer.Deserialize(reader, objectType);

            T item = serializer.Deserialize<T>(reader);
            if (objectType.IsArray)
                return new T[] { item };
            return new List<T>() { item };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
