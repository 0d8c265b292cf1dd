// Part of the stand-in for Zenmetor.JSON, the game maker's JSON library, written from the game's callers: real JSON
// through System.Text.Json; public fields are read and written as well as properties, enums by name or number.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Zenmetor.JSON
{
    public static class JSONCodec
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static string Encode(object value)
        {
            return JsonSerializer.Serialize(value, value != null ? value.GetType() : typeof(object), s_options);
        }

        public static T Decode<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_options);
        }
    }
}
