/*
 * Player settings stored as JSON: slot tokens, new items, counters, effect and sound switches, and
 * an optional frame lock. SlotsIds translates between the stored tokens, where "#" marks an empty
 * slot, and a view where empty slots are null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerPreferencesDef : IJsonSerializable
	{
		private const string EmptySlot = "#";
		private const int CountSlot = 4;

		[JsonProperty("slot_tokens")]
		public IEnumerable<string> SlotTokens { get; set; }

		[JsonProperty("new_items")]
		public string[] NewItems { get; set; }

		[JsonProperty("count_finished_game")]
		public int CountFinishedGame { get; set; }

		[JsonProperty("previous_Level")]
		public int? PreviousLevel { get; set; }

		[JsonProperty("count_spawned_boxes")]
		public int CountSpawnedBoxes { get; set; }

		[JsonProperty("effects_vol")]
		private int EffectsSpecVolue { get; set; }

		[JsonProperty("no_effects")]
		public bool NoEffects { get; set; }

		[JsonProperty("fps")]
		public bool? FpsLock { get; set; }

		[JsonProperty("no_sound")]
		public bool NoSound { get; set; }

		[JsonIgnore]
		public IEnumerable<string> SlotsIds
		{
			get
			{
				// With no stored tokens this returns four nulls. Each "#" becomes null, so
				// ["a","#"] reads as ["a",null].
				return (SlotTokens ?? new string[CountSlot]).Select(x => "#".Equals(x) ? null : x).ToArray();
			}

			// Writing maps null ids back to "#", and a null value stores four "#" tokens.
			set { SlotTokens = (value ?? new string[CountSlot]).Select(x => x ?? EmptySlot).ToArray(); }
		}
	}
}
