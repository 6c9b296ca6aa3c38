/*
 * POSTs a loot object as a JSON string body to /box/ad and adds the box type as the boxType query
 * parameter; the response is an AdditionalCardDef.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/ad")]
	[Emits(typeof(AdditionalCardDef))]
	public class PostAdditionalCard : PayloadAuthorizedRequest
	{
		private const string BoxTypeKey = "boxType";

		private readonly string boxType;

		public PostAdditionalCard(BoxType boxType, LootDef loot) : base(Json.AsJsonString(loot))
		{
			this.boxType = boxType.GetKeyString();
		}

		protected override string Method => "POST";

		protected override Dictionary<string, string> QueryVariables
		{
			get
			{
				// Starts from the base query map, creating one when the base returns null, so
				// boxType is added alongside any existing parameters.
				var queryVariables = base.QueryVariables ?? new Dictionary<string, string>(1);
				queryVariables.Add(BoxTypeKey, boxType);
				return queryVariables;
			}
		}
	}
}
