/*
 * Reads loosely written boolean values from JSON. CanWrite is false, so writing is left to the
 * serializer's default handling.
 */
using Newtonsoft.Json;
using System;

namespace Common.Infrastructure
{
    public class BooleanJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The raw value is lower-cased and then trimmed, so " Yes " becomes "yes" and yields
            // true. A JSON true token reads as "True" and also matches.
            switch (reader?.Value?.ToString().ToLower().Trim())
            {
                case "true":
                case "yes":
                case "y":
                case "1":
                    return true;
                case "false":
                case "no":
                case "n":
                case "0":
                    return false;

                default:
                    // Any other value, including null, goes to a fresh serializer with default
                    // settings.
                    return new JsonSerializer().Deserialize(reader, objectType);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}
