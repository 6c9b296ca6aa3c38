/*
 * Holds the message and release-note lists from a JSON payload and answers three questions about
 * them: which message is the first enabled one, whether any message text carries the update
 * marker, and what the MD5 over the note texts is. GetLocalizedText uses reflection to pick the
 * text property of any object whose JSON name matches a language suffix, falling back to the plain
 * "text" property.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Assets.Sources.Util;
using ObvaRix.Mars.Util;
using Newtonsoft.Json;
using JetBrains.Annotations;
using System.Reflection;

namespace ObvaRix.Mars.Models.Messages
{
	public class MessagesWrapper : IJsonSerializable
	{
        public static string GetLocalizedText(object textObject, string language = null)
        {
            if (textObject == null)
            {
                return string.Empty;
            }

            // Without a language the current locale is used; both are lowercased, so "RU" matches
            // "text_ru".
            var suffix = language?.ToLower() ?? 
                         Locale.CurrentLocale().ToLower();
 
            var mainType = textObject.GetType();
            var properties = mainType.GetProperties();
            // Only properties declared with JsonProperty count. For suffix "ru", a property named
            // "text_ru" or "textru" is chosen, otherwise "text".
            var propertiesAttrData = properties.Where(p => p.IsDefined(typeof(JsonPropertyAttribute), false)).ToList();
            var localizedProp = propertiesAttrData.FirstOrDefault(p => {
                var path = p
                               .GetCustomAttribute<JsonPropertyAttribute>(false).PropertyName;
                return path == $"text_{suffix}"
                       || path == $"text{suffix}";
            });
            var textProp = propertiesAttrData.FirstOrDefault(p =>
            {
                var path = p
                               .GetCustomAttribute<JsonPropertyAttribute>(false).PropertyName;
                return path == "text";
            });
            var defValue = textProp != null ? (textProp.GetValue(textObject, null) as string) : string.Empty;
            // A localized property that exists but holds null or a non-string yields null, not the
            // default text.
            var val = localizedProp != null? (localizedProp.GetValue(textObject, null) as string) : defValue;

            return val;
        }

		[UsedImplicitly]
		private MessagesWrapper()
		{
		}

		[JsonProperty("messages")]
		public List<MessageEntry> MessageEntries { get; private set; }

		[JsonProperty("notes")]
		public List<ReleaseNoteEntry> ReleaseNoteEntries { get; private set; }

		[CanBeNull]
		public MessageEntry FirstMessage() =>
			!MessageEntries.IsNullOrEmpty() ? MessageEntries.FirstOrDefault(e => e.Enabled) : null;

		public bool UpdateAvailable() =>
			MessageEntries != null && MessageEntries.Any(e => e != null && e.Text != null &&
			                                                  e.Text.Contains("__UPDATE_AVAILABLE"));

		public string ReleaseNotesMd5()
		{
			// A null or empty note list returns an empty string instead of a hash.
			if (ReleaseNoteEntries.IsNullOrEmpty())
			{
				return string.Empty;
			}

			// Null entries and null texts contribute an empty string, so the hashed list keeps one
			// item per note.
			return RichCrypto.Md5(ReleaseNoteEntries
				.Select(c => c != null && c.Text != null ? (object) c.Text : string.Empty).ToList());
		}
	}
}
