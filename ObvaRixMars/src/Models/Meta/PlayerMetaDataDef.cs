/*
 * Player record deserialized by Newtonsoft.Json, with private properties filled through their
 * JsonProperty attributes. Most values have private setters and change only through
 * deserialization, while the skin slots have public setters. Raw card and box fields stay private
 * and reach callers through the filtered Blueprints array and the parsed NextBoxType.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Models.Meta
{
  public class PlayerMetaDataDef : IJsonSerializable
  {
    /// <summary>
    /// Private, so callers read cards only through Blueprints, which drops entries without an Item.
    /// </summary>
    [JsonProperty("cards")] private BlueprintDef[] Cards { get; set; }
    
    /// <summary>
    /// Raw box key; NextBoxType parses it on every read.
    /// </summary>
    [JsonProperty("nextBoxType")]
    private string NextBox { get; set; } 
    
    [JsonProperty("boxLoopNo")]
    private int BoxLoopNo { get; set; }
    
    [JsonProperty("id")]
    public string PlayerId { get; private set; }

    [JsonProperty("fbId")]
    public string FacebookId { get; private set; }

    /// <summary>
    /// The skin slots from here through Suit have public setters, so they can be changed after
    /// deserialization, unlike most other fields.
    /// </summary>
    [JsonProperty("bodySkin")]
    public string Body { get; set; }

    [JsonProperty("headSkin")]
    public string Head { get; set; }

    [JsonProperty("legsSkin")]
    public string Legs { get; set; }

    [JsonProperty("spraySkin")]
    public string Spray { get; set; }
    
    [JsonProperty("backpackSkin")]
    public string Backpack { get; set; }
    
    [JsonProperty("suitSkin")]
    public string Suit { get; set; }
    
    [JsonProperty("skins")]
    public Skin[] Skins { get; private set; }

    [JsonProperty("code")]
    public string Code { get; private set; }

    [JsonProperty("nickname")]
    public string UserName { get; private set; }

    [JsonProperty("xp")]
    public int Experience { get; private set; }

    [JsonProperty("nicknameChangeCount")]
    public int NicknameChangeCount { get; private set; }

    [JsonProperty("points")]
    public int VictoryPoints { get; private set; }
    
    [JsonProperty("soft")]
    public long Soft { get; private set; }
    
    [JsonProperty("hard")]
    public long Hard { get; private set; }
    
    [JsonProperty("power")]
    public int Power { get; private set; }

    [JsonProperty("isOnline")]
    public bool IsOnline { get; private set; }
    
    [JsonProperty("ratingPoints")]
    public int RatingPoints { get; private set;}

    [JsonProperty ("boxes")]
    public BoxDef[] Boxes { get; private set; }

    [JsonProperty("equipments")]
    public PlayerEquipmentDef[] Equipments { get; private set; }
    
    [JsonProperty("createdAt")]
    private DateTime CreatedAt { get; set; }
    
    [JsonProperty("updatedAt")]
    private long UpdatedAt { get; set; }

    [JsonProperty("activeAt")]
    private long ActiveAt { get; set; }
    
    [JsonProperty("settings")]
    public PlayerPreferencesDef Settings { get; private set; }
    
    [JsonProperty("gameCount")]
    public int GameCount { get; private set; }
    
    [JsonProperty("receivedPoints")]
    public int ReceivedPoints { get; private set; }

    [JsonProperty("powerLevel")]
    public int PowerLevel { get; private set; }
    
    [JsonProperty("level")]
    public int Level { get; private set; }
    
    [JsonProperty("health")]
    public int Health { get; private set; }

    [JsonProperty("lastBoxTappedAt")]
    private long LastBoxTappedAt { get; set; }
    
    [JsonProperty("shopRenewAt")]
    public int ShopRenewAt { get; private set; }

    [JsonProperty("shopItems")]
    public ShopProductDef[] ShopItems { get; private set; }
    
    [JsonIgnore]
    public BlueprintDef[] Blueprints
    {
      // Returns an empty array instead of null when "cards" was missing. Each read builds a new
      // array, so changes to it do not reach Cards.
      get => Cards != null ? Cards.Where(x => x.Item != null).ToArray() : new BlueprintDef[0];
    }
    
    [JsonIgnore]
    public BoxType NextBoxType => BoxTypeExtensions.GetBoxTypeFromString(NextBox);
  }
}
