/*
 * A Json.NET converter that writes string values verbatim with WriteRawValue, without quotes or
 * escaping, so "abc" serializes as abc. It is write-only: CanRead is false, so Json.NET never
 * calls ReadJson when deserializing.
 */
using System;
using Newtonsoft.Json;

namespace Common.Api.Concreate
{
    internal class StringWithoutQuotesConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteRawValue((string)value);
        }

        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
