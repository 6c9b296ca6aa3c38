/*
 * Serializes and deserializes JSON with Newtonsoft through one shared settings object, encoding
 * byte paths as UTF-8. Most methods accept only IJsonSerializable types; AsJsonStringUnsafe takes
 * any object and an optional formatting.
 */
using System.Text;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models
{
	public static class Json
	{
		/// <summary>
		/// On output, nulls are omitted. On input, existing collections are replaced rather than
		/// merged, and private parameterless constructors may be used, as the message models need.
		/// </summary>
		private static readonly JsonSerializerSettings DefaultSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static byte[] AsJson<T>(T value)
			where T : IJsonSerializable =>
			Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, DefaultSettings));

		/// <summary>
		/// Decodes the UTF-8 bytes from AsJson, so the text equals what SerializeObject produced.
		/// </summary>
		public static string AsJsonString<T>(this T value)
			where T : IJsonSerializable =>
			Encoding.UTF8.GetString(AsJson(value));

		public static string AsJsonStringUnsafe(object value, Formatting formatting = Formatting.None)
			=> JsonConvert.SerializeObject(value, formatting, DefaultSettings);

		public static T FromJson<T>(byte[] value) where T : IJsonSerializable
		{
			var asJsonString = Encoding.UTF8.GetString(value);
			return JsonConvert.DeserializeObject<T>(asJsonString, DefaultSettings);
		}

		public static T FromJson<T>(string jsonString)
			where T : IJsonSerializable =>
			JsonConvert.DeserializeObject<T>(jsonString, DefaultSettings);
	}
}
