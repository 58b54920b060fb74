/*
 * Claims only bool targets and reads them with a fresh default serializer, leaving WriteJson
 * empty.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.ClaroShop.Converters
{
    public class StringJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Using a new serializer, not the one passed in, keeps this converter from being
            // called again for the same bool value.
            var jsonSerializer = new JsonSerializer();
            return jsonSerializer.Deserialize(reader, objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}
