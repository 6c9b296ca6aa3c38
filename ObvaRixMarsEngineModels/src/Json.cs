/*
 * Converts IJsonSerializable models to and from UTF-8 JSON with one shared Newtonsoft.Json
 * settings object, plus an untyped variant that accepts any object.
 */
using System.Text;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models
{
    public static class Json
    {
        /// <summary>
        /// Nulls are left out when writing. Deserialized collections replace any the constructor
        /// set up instead of being appended to. Private default constructors may be used, which the
        /// models here rely on.
        /// </summary>
        private static readonly JsonSerializerSettings DefaultSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
        };

        public static byte[] AsJson<T>(T value) where T : IJsonSerializable
        {
            var s = JsonConvert.SerializeObject(value, DefaultSettings);
            var bytes = Encoding.UTF8.GetBytes(s);
            return bytes;
        }

        public static string AsJsonString<T>(T value) where T : IJsonSerializable
        {
            // Going through the UTF-8 bytes keeps both outputs on the same serialization path.
            var bytes = AsJson(value);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// There is no IJsonSerializable constraint, so any object is accepted, with the same
        /// settings.
        /// </summary>
        public static string AsJsonStringUnsafe(this object value, Formatting formatting = Formatting.None)
        {
            return JsonConvert.SerializeObject(value, formatting, DefaultSettings);
        }

        public static T FromJson<T>(byte[] value) where T : IJsonSerializable
        {
            string jsonString = Encoding.UTF8.GetString(value);
            return FromJson<T>(jsonString);
        }

        public static T FromJson<T>(string jsonString) where T : IJsonSerializable
        {
            return JsonConvert.DeserializeObject<T>(jsonString, DefaultSettings);
        }
    }
}
