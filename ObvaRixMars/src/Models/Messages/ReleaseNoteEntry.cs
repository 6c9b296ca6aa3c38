/*
 * One release note with a numeric id, default text and a "text_ru" variant, built only by JSON
 * deserialization through its private constructor.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Messages
{
	public class ReleaseNoteEntry : IJsonSerializable
	{
		[UsedImplicitly]
		private ReleaseNoteEntry()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("text")]
		public string Text { get; private set; }

		[JsonProperty("text_ru")]
		public string TextRu { get; private set; }
	}
}
