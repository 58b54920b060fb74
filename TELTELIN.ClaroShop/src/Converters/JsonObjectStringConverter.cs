/*
 * Turns a message value that may come as an object, an array or a single string into a list of
 * strings. It only reads: writing throws, and CanConvert accepts any type. The result classes
 * attach it to their mensaje property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Converters
{
    public class JsonObjectStringConverter<T> : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object propValue = null;
            if (reader.TokenType == JsonToken.StartObject)
            {
                // Each member value must be a JSON object to fit the JObject values of this
                // dictionary.
                var obj = serializer.Deserialize<Dictionary<string, JObject>>(reader);
                propValue = new List<string>();
                // Each member becomes "key:" followed by the JObject's indented JSON text, so
                // {"x":{"a":1}} gives one entry that starts with "x:{".
                foreach (var item in obj)
                {
                    (propValue as List<string>).Add(item.Key + ":" + item.Value.ToString());
                }
            }
            else if (reader.TokenType == JsonToken.StartArray)
            {
                propValue = serializer.Deserialize(reader, objectType);
            }
            else if(reader.TokenType == JsonToken.String)
            {
                var obj = serializer.Deserialize<string>(reader);
                // A bare string becomes a one-element list.
                propValue = new List<string>() { obj };
            }
            // Null or other tokens return null.
            return propValue;
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
