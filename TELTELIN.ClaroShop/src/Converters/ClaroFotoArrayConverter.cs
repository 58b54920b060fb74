/*
 * Reads a photo property that the JSON may hold either as one object or as an array, so both
 * shapes end up as a list. Writing throws. CanConvert accepts every type, so registering it in a
 * serializer's converter list would route all types through it.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;
using System;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Converters
{
    public class ClaroFotoArrayConverter<T> : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any other token, such as null, returns null, which leaves the
            // property empty.
            object data = null;
            if (reader.TokenType == JsonToken.StartObject)
            {
                var obj = serializer.Deserialize<ClaroFoto>(reader);
                // A single object is wrapped in a one-element list, so callers handle both shapes
                // alike.
                data = new List<ClaroFoto>() { obj };
            }
            else if (reader.TokenType == JsonToken.StartArray)
            {
                // An array is read as objectType, so the declared collection type of the property
                // decides the result.
                data = serializer.Deserialize(reader, objectType);
            }
            return data;
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
