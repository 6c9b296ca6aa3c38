/*
 * Wraps the nested "gift" object and re-exposes its id, items and eternal flag beside the taken
 * and can-take flags. IsWheel is true only when the gift has exactly one item and that item is
 * named "wheel".
 */
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class GiftDef : IJsonSerializable {
		[UsedImplicitly, JsonProperty("gift")]
		private InnerGift Gift { get; set; }

		[JsonIgnore]
		public int Id => Gift.Id;

		[JsonIgnore]
		public GiftItemDef[] Items => Gift.Items;

		[JsonIgnore]
		public bool Eternal => Gift.Eternal;

		[JsonProperty("isTaken")]
		public bool IsTaken { get; private set; }

		[JsonProperty("canTake")]
		public bool CanTake { get; set; }

		[JsonIgnore]
		public bool IsWheel => Items != null && Items.Length == 1 && Items.Any(x => x.IsWheel());

		private GiftDef() {
		}
	}
}
