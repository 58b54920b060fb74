/*
 * Turns loosely typed JSON flags into bool or bool?, the two types CanConvert accepts, and writes
 * them back unchanged.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.eCommerce
{
    /// <summary>
    /// Reads a flag sent as a JSON boolean, a number (0 is false) or text ("1", "true", "yes",
    /// "0", "false", "no"); null and empty text stay null.
    /// </summary>
    public class BooleanJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool) || objectType == typeof(bool?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Boolean:
                    return (bool)reader.Value;
                case JsonToken.Integer:
                case JsonToken.Float:
                    // Any nonzero number is true, so 0.5 and -1 give true, while 0 and 0.0 give
                    // false.
                    return Convert.ToDouble(reader.Value) != 0;
                case JsonToken.String:
                    string text = reader.Value.ToString().Trim().ToLowerInvariant();
                    // Empty or whitespace text, and any other token such as null at the default
                    // branch, gives false for bool and null for bool?.
                    if (text == string.Empty) return objectType == typeof(bool) ? (object)false : null;
                    // Matching happens after trimming and lower-casing, so " TRUE " and "Si" give
                    // true, while "no", "2" or any other text gives false.
                    return text == "1" || text == "true" || text == "yes" || text == "si";
                default:
                    return objectType == typeof(bool) ? (object)false : null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
