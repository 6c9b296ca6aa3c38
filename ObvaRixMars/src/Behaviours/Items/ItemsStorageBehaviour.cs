/*
 * Maps item definitions and rarity tokens to prefabs and sprites assigned in the inspector, and
 * acts as a singleton reached through Instance. Initialize must be given the settings first. Until
 * then every lookup that gets past its early return logs a warning and returns null. Prefab and
 * icon lookups search itemsPrefabs for an ItemIdentityBehaviour that lists the item id, then retry
 * with the item's RootId from the settings. Icons are then read from itemsIcons at the same index.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;
using System.Collections.Generic;

namespace ObvaRix.Mars.Behaviours.Items
{
  public class ItemsStorageBehaviour : MonoBehaviour
  {
    public bool Initialized => null != currentSettingsDef;

    public static ItemsStorageBehaviour Instance { get; private set; }

    /// <summary>
    /// Maps a dynamic subkind to a prefab name. DynamicPrefabOf fills {0} with a number, and names
    /// without a placeholder pass through string.Format unchanged.
    /// </summary>
    private static readonly Dictionary<string, string> DynamicPrefabs = new Dictionary<string, string>
    {
      {"armor", "ArmorObject"},
      {"health", "HealthObject"},
      {"resource1", "Bolt{0}Object"},
      {"resource2", "Helix{0}Object"}
    };

    /// <summary>
    /// Types 1 and 8 share one icon name; a type missing here makes TypeIcon throw
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<byte, string> TypeSprites = new Dictionary<byte, string>()
    {
      {1, "ItemIcon"},
      {8, "ItemIcon"},
      {5, "ThrowableIcon"},
      {6, "ConsumeIcon"},
      {7, "TrapIcon"},
    };
    
    /// <summary>
    /// The order gives the index into itemsInventoryBackgrounds. Frame is absent, so it falls back
    /// to the first sprite.
    /// </summary>
    private static readonly List<RarityToken> InventoryBackgroundsIndexes =
      new List<RarityToken>
      {
        RarityToken.Medkit, RarityToken.Common, RarityToken.Uncommon, RarityToken.Rare
      };
    
    /// <summary>
    /// The order gives the index into itemsRarityBackgrounds, so Uncommon is 3 here but 2 in the
    /// inventory list.
    /// </summary>
    private static readonly List<RarityToken> RarityIndexes =
      new List<RarityToken>
      {
        RarityToken.Medkit, RarityToken.Frame, RarityToken.Common, RarityToken.Uncommon, RarityToken.Rare
      };
    
    [SerializeField]
    private GameObject[] itemsPrefabs;
    [SerializeField]
    private GameObject[] dynamicItemsPrefabs;
    /// <summary>
    /// Parallel to itemsPrefabs: the icon for a prefab sits at that prefab's index.
    /// </summary>
    [Header("Must be in exact positions as prefabs.")]
    [SerializeField]
    private Sprite[] itemsIcons;
    [SerializeField]
    private Sprite[] itemsInventoryBackgrounds;
    [SerializeField]
    private Sprite[] itemsRarityBackgrounds;
    [SerializeField]
    private Sprite[] typeIcon;
    [SerializeField]
    private GameObject undefinedPrefab;

    private SettingsDef currentSettingsDef;

    [UsedImplicitly]
    private void Awake()
    {
      // A second instance removes only this component, not its game object, and Instance keeps
      // pointing at the first.
      if (null != Instance && this != Instance)
      {
        Destroy(this);
        return;
      }

      Instance = this;
    }

    public void Initialize(SettingsDef settingsDef)
    {
      currentSettingsDef = settingsDef;
    }

    public GameObject PrefabByDefId(string itemDefId)
    {
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }

      var prefabs = itemsPrefabs;
      var result = prefabs.Where(p => null != p).FirstOrDefault(p =>
      {
        var identityBehaviour = p.GetComponent<ItemIdentityBehaviour>();
        return null != identityBehaviour && identityBehaviour.DefinedIds.Contains(itemDefId);
      });
      if (null == result)
      {
        // First throws when the settings hold no item with this id, so the RootId retry works only
        // for known items.
        var item = currentSettingsDef.Items.First(i => i.Id == itemDefId);

        result = prefabs.Where(p => null != p).FirstOrDefault(p =>
        {
          var identityBehaviour = p.GetComponent<ItemIdentityBehaviour>();
          return null != identityBehaviour && identityBehaviour.DefinedIds.Contains(item.RootId);
        });
      }

      // Unity's bool conversion treats a missing or destroyed prefab as false, so undefinedPrefab
      // is returned then.
      return result ? result : undefinedPrefab;
    }

    public GameObject DynamicPrefabOf(Item dynamicItem)
    {
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }

      var dynamicDef = dynamicItem.DynamicDef;
      if (null != dynamicDef)
      {
        var dynamicType = dynamicDef.Subkind;
        // A subkind not in DynamicPrefabs throws KeyNotFoundException.
        var dynamicPrefabName = DynamicPrefabs[dynamicType];
        var prefabName = string.Format(dynamicPrefabName,UnityEngine.Random.Range(1,2));
        // The prefab is matched by exact name, and no match falls through to undefinedPrefab.
        var result = dynamicItemsPrefabs.FirstOrDefault(prefab => prefab.name == prefabName);
        
        if (null != result)
          return result;
      }

      return undefinedPrefab;
    }

    public Sprite IconByDefId(string itemDefId)
    {
      if (string.IsNullOrEmpty(itemDefId))
        return null;
      
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }

      var prefabs = itemsPrefabs;
      var itemIndex = System.Array.FindIndex(prefabs, p =>
      {
        var identityBehaviour = p.GetComponent<ItemIdentityBehaviour>();
        return null != identityBehaviour && identityBehaviour.DefinedIds.Contains(itemDefId);
      });
      if (-1 == itemIndex)
      {
        var item = currentSettingsDef.Items.First(i => i.Id == itemDefId);
        itemIndex = System.Array.FindIndex(prefabs, p =>
        {
          var identityBehaviour = p.GetComponent<ItemIdentityBehaviour>();
          return null != identityBehaviour && identityBehaviour.DefinedIds.Contains(item.RootId);
        });
      }

      // If both searches fail the result is null, not an icon for undefinedPrefab.
      return -1 != itemIndex ? itemsIcons[itemIndex] : null;
    }

    public Sprite TypeIcon(byte type)
    {
      if (type == 0)
      {
        return null;
      }
      
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }

      var name = TypeSprites[type];
      // Picks the first sprite whose name contains the mapped name, and First throws if none does.
      var typeIndex = typeIcon.First(x => x.name.Contains(name));
        
      return typeIndex;
    }
    
    public Sprite LayoutByDefRarity(RarityToken rarity)
    {
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }
                  
      var rarityIndex = InventoryBackgroundsIndexes.IndexOf(rarity);

      // Tokens not in the list get the first background instead of failing.
      return -1 != rarityIndex ? itemsInventoryBackgrounds[rarityIndex] : itemsInventoryBackgrounds[0];
    }

    public Sprite IconByDefRarity(RarityToken rarity)
    {
      if (!Initialized)
      {
        WxLogger.Warn(GetType().Name + " was not initialized properly before usage.");
        return null;
      }

      var rarityIndex = RarityIndexes.IndexOf(rarity);
      
      return -1 != rarityIndex ? itemsRarityBackgrounds[rarityIndex] : itemsRarityBackgrounds[0];
    }
  }
}
