/*
 * Serializes API request bodies with Newtonsoft.Json and deserializes answers, turning JSON parse
 * errors into ServiceApiException.
 */
using Newtonsoft.Json;

namespace Common.Helpers
{
    public enum SerializationType
    {
        Json
    }

    /// <summary>
    ///  JSON of the API requests and answers.
    /// </summary>
    public static class SerializationHelper
    {
        public static T DeserializeObject<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException ex)
            {
                // The parser's message becomes the code that ServiceApiException passes to
                // ParseMessage.
                throw new Api.Exceptions.ServiceApiException(ex.Message);
            }
        }

        public static string SerializeObject(object body, SerializationType serializationType, JsonSerializerSettings settings)
        {
            if (body == null)
            {
                // A null body gives null, not the JSON text "null".
                return null;
            }

            // Without settings, JsonConvert's default settings apply.
            return settings == null ? JsonConvert.SerializeObject(body) : JsonConvert.SerializeObject(body, settings);
        }
    }
}
