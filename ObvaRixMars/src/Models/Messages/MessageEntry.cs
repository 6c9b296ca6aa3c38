/*
 * A server message with an enabled flag, default text and a "text_ru" variant, built only by JSON
 * deserialization through its private constructor.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Messages
{
	public class MessageEntry : IJsonSerializable
	{
		[UsedImplicitly]
		private MessageEntry()
		{
		}

		[JsonProperty("isEnabled")]
		public bool Enabled { get; private set; }

		[JsonProperty("text")]
		public string Text { get; private set; }

		[JsonProperty("text_ru")]
		public string TextRu { get; private set; }
	}
}
