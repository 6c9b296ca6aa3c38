/*
 * Maps game values such as weapon tokens, weapon classes, box types, ranks, shop products, offers,
 * daily gifts, wheel items and flags to sprites assigned in the Inspector. Most public getters
 * pair a lookup table, from key to sprite name, with a sprite array and pass both to FindSprite.
 * FindSprite resolves the name and then scans the array for a sprite with exactly that name. Flags
 * instead use a case-insensitive scan with a fixed fallback name. Awake publishes the first
 * instance through the static Instance so other menu code can share one component.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu
{
    public class MenuItemStorageBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Flag sprite name used when no flag matches the requested name; this fallback search
        /// compares case-sensitively.
        /// </summary>
        private const string DefaultFlagName = "UnitedNations";

        #region Sprite arrays
        [SerializeField] private Sprite softIcon;
        [SerializeField] private Sprite[] rankIcons;
        /// <summary>
        /// Shares the name table with cardInfoIcons, so both arrays need sprites carrying the same
        /// names.
        /// </summary>
        [SerializeField] private Sprite[] cardIcons;
        [SerializeField] private Sprite[] cardInfoIcons;
        [SerializeField] private Sprite[] classIcons;
        [SerializeField] private Sprite[] boxIcons;
        [SerializeField] private Sprite[] boxBigIcons;
        [SerializeField] private Sprite[] shopIcons;
        [SerializeField] private Sprite[] shopOffersIcons;
        [SerializeField] private Sprite[] flagsIcons;
        [SerializeField] private Sprite[] dailyRevardIconSprites;
        [SerializeField] private Sprite[] wheelsItemSprites;
        #endregion
        /// <summary>
        /// Assigned in Awake, so it stays null for any caller that runs before the first component
        /// has woken.
        /// </summary>
        public static MenuItemStorageBehaviour Instance { get; private set; }

        private void Awake()
        {
            // A later component that finds another instance already registered removes only
            // itself, via Destroy(this), and leaves its GameObject in place.
            if (Instance != null && this != Instance)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        public Sprite GetFlagIcon(string flagName)
        {
            // A null name becomes an empty string so the ToLower call in the search below always
            // has a receiver.
            flagName = flagName ?? string.Empty;

            // Both sides are lowered before comparing, so a request for "france" finds a sprite
            // named "France".
            var flagIcon = flagsIcons.FirstOrDefault(x =>
                x.name.ToLower().Equals(flagName.ToLower()));

            // If the fallback sprite is also missing from flagsIcons, the method returns null.
            if (flagIcon == null)
            {
                flagIcon = flagsIcons.FirstOrDefault(x => DefaultFlagName.Equals(x.name));
            }

            return flagIcon;
        }

        public Sprite GetSoftIcon()
        {
            return softIcon;
        }

        #region Data mappers
        /// <summary>
        /// Used by both GetTokenIcon and GetTokenInfoIcon, which read different sprite arrays with
        /// the same names.
        /// </summary>
        private readonly Dictionary<TokenType, string> cardIconsDictionary = new Dictionary<TokenType, string>
        {
            {TokenType.AssaultRiflem16, "wC_AssaultRiflem16"},
            {TokenType.MachinegunMG42, "wC_MachinegunMG42"},
            {TokenType.PistolPM, "wC_PistolPM"},
            {TokenType.PistolRevolver, "wC_PistolRevolver"},
            {TokenType.ShotgunbreakAction, "wC_ShotgunbreakAction"},
            {TokenType.SniperRifleScout, "wC_SniperRifleScout"},
            {TokenType.AssaultRifleAK, "wR_AssaultRifleAK"},
            {TokenType.Machinegun50BMG, "wR_Machinegun50BMG"},
            {TokenType.ShotgunsawOff, "wR_ShotgunsawOff"},
            {TokenType.SniperRifleAWP, "wR_SniperRifleAWP"},
            {TokenType.AssaultRifleSCAR, "wU_AssaultRifleSCAR"},
            {TokenType.MachinegunRPK, "wU_MachinegunRPK"},
            {TokenType.PistolDE, "wU_PistolDE"},
            {TokenType.ShotgunsemiAuto, "wU_ShotgunsemiAuto"},
            {TokenType.SniperRifleVSS, "wU_SniperRifleVSS"},

            {TokenType.SmgMP5, "wC_SmgMP5"},
            {TokenType.SmgUZI, "wC_SmgUZI"},
            {TokenType.SmgTompson, "wU_SmgTompson"},

            {TokenType.AssaultRifleTKB408, "wC_AssaultRifleTKB408"},
            {TokenType.MachinegunLewis, "wC_MachinegunLewis"},
            {TokenType.PistolGlock19, "wC_PistolGlock19"},
            {TokenType.ShotgunBoomstick, "wC_ShotgunBoomstick"},
            {TokenType.PistolLuger, "wR_PistolLuger"},
            {TokenType.MachinegunL86, "wR_MachinegunL86"},
            {TokenType.SmgVector, "wR_SmgVector"},
            {TokenType.SniperRifleHK241, "wR_SniperRifleHK241"},
            {TokenType.AssaultRifleHCAR, "wU_AssaultRifleHCAR"},
            {TokenType.ShotgunFabarm12, "wU_ShotgunFabarm12"},
            {TokenType.SmgPP2000, "wU_SmgPP2000"},
            {TokenType.SniperRifleVal, "wU_SniperRifleVal"},
        };

        private readonly Dictionary<WeaponType, string> classIconsDictionary = new Dictionary<WeaponType, string>
        {
            {WeaponType.Pistol, "PistolFilter"},
            {WeaponType.Shotgun, "ShotgunFilterIcon"},
            {WeaponType.Smg, "SubMgFilterIcon"},
            {WeaponType.Assault, "AssaultRifleFilterIcon"},
            {WeaponType.Sniper, "SniperRifleFilter"},
            {WeaponType.Machinegun, "MachineGunFilter"},
        };

        /// <summary>
        /// Special and None reuse the Bronze name, so each of these keys finds the same sprite.
        /// </summary>
        private readonly Dictionary<BoxType, string> boxIconsDictionary = new Dictionary<BoxType, string>
        {
            {BoxType.Bronze, "Bronze"},
            {BoxType.Special, "Bronze"},
            {BoxType.Silver, "Silver"},
            {BoxType.Gold, "Gold"},
            {BoxType.None, "Bronze"}
        };

        /// <summary>
        /// Has no None entry, so for None FindSprite falls back to the first entry this table
        /// enumerates.
        /// </summary>
        private readonly Dictionary<BoxType, string> bigBoxIconsDictionary = new Dictionary<BoxType, string>
        {
            {BoxType.Bronze, "Chest123BigImage_0"},
            {BoxType.Special, "Chest123BigImage_0"},
            {BoxType.Silver, "Chest123BigImage_1"},
            {BoxType.Gold, "Chest123BigImage_2"},
        };

        /// <summary>
        /// Only ranks 1 to 6 have names. An index such as 0 or 7 falls back to the first entry, not
        /// null.
        /// </summary>
        private readonly Dictionary<int, string> rankIconsDictionary = new Dictionary<int, string>
        {
            {1, "1"},
            {2, "2"},
            {3, "3"},
            {4, "4"},
            {5, "5"},
            {6, "6"},
        };

        /// <summary>
        /// The keys are listed in descending order. In the usual .NET Dictionary, which enumerates
        /// in insertion order when nothing was removed, an unknown level such as 4 falls back to
        /// level 3's name.
        /// </summary>
        private readonly Dictionary<int, string> shopCurrencyIconsDictionary = new Dictionary<int, string>
        {
            {3, "CurrencySoft3Image"},
            {2, "CurrencySoft2Image"},
            {1, "CurrencySoft1Image"},
        };

        private readonly Dictionary<int, string> shopInappHardIconsDictionary = new Dictionary<int, string>
        {
            {6, "Hard6IconImage"},
            {5, "Hard5IconImage"},
            {4, "Hard4IconImage"},
            {3, "Hard3IconImage"},
            {2, "Hard2IconImage"},
            {1, "Hard1IconImage"},
        };
        /// <summary>
        /// Every level maps to the same sprite name, so the level makes no difference for
        /// consumables.
        /// </summary>
        private readonly Dictionary<int, string> shopConsumableIconsDictionary = new Dictionary<int, string>
        {
            {3, "ConsumableIconImage"},
            {2, "ConsumableIconImage"},
            {1, "ConsumableIconImage"},
        };
        private readonly Dictionary<int, string> shopChestIconsDictionary = new Dictionary<int, string>
        {
            {3, "ChestPremium3Image"},
            {2, "ChestPremium2Image"},
            {1, "ChestPremium1Image"},
        };

        /// <summary>
        /// Keyed by Offer.Name, matched exactly and case-sensitively by the default string
        /// comparer.
        /// </summary>
        private readonly Dictionary<string, string> offersIconsDictionary = new Dictionary<string, string>
        {
            {"starterPack1", "StarterPack"},
        };

        /// <summary>
        /// None and Wheel both map to mystery sprites, one inactive and one active.
        /// </summary>
        private readonly Dictionary<GiftType, string> dailyRevardIconsDictionary = new Dictionary<GiftType, string>
        {
            {GiftType.None, "MysteryInactiveDaily"},
            {GiftType.Soft, "BucksDaily"},
            {GiftType.Hard, "GoldDaily"},
            {GiftType.SoftHard, "GoldBucksDaily"},
            {GiftType.MedKit, "MedkitsDaily"},
            {GiftType.MedKitSoft, "BucksMedkitsDaily"},
            {GiftType.MedKitHard, "GoldMedkitsDaily"},
            {GiftType.Wheel, "MysteryActiveDaily"},
        };

        /// <summary>
        /// Holds only the Fortune types, because GetWheelItemIcon resolves Soft and Hard by level
        /// before it reaches this table.
        /// </summary>
        private readonly Dictionary<WheelItem.WheelItemType, string> wheelChestIconsDictionary =
            new Dictionary<WheelItem.WheelItemType, string>
            {
                {WheelItem.WheelItemType.Fortune1, "Chest1"},
                {WheelItem.WheelItemType.Fortune2, "Chest2"},
                {WheelItem.WheelItemType.Fortune3, "Chest3"}
            };

        /// <summary>
        /// Keyed by WheelItem.Level for Soft items; level 2 resolves to "Money2".
        /// </summary>
        private readonly Dictionary<int, string> wheelSoftIconsDictionary = new Dictionary<int, string>
        {
            {2, "Money2"},
            {1, "Money1"},
        };

        private readonly Dictionary<int, string> wheelHardIconsDictionary = new Dictionary<int, string>
        {
            {3, "Gold3"},
            {2, "Gold2"},
            {1, "Gold1"}
        };
        #endregion

        public Sprite GetShopOfferIcon(Offer offer)
        {
            Sprite tokenIcon = null;
            // A null offer yields a null sprite instead of reaching the lookup.
            if (offer != null)
            {
                tokenIcon = FindSprite(offer.Name, offersIconsDictionary, shopOffersIcons);
            }
            return tokenIcon;
        }

        public Sprite GetShopIcon(ShopElementIdentificator identificator)
        {
            Sprite tokenIcon = null;
            if (identificator != null)
            {
                // The product type chooses the table, and the identificator's Level then picks the
                // name within it.
                Dictionary<int, string> dictionary = GetShopTypeDictionary(identificator.ProductType);
                // A product type with no case in GetShopTypeDictionary gives a null table, so the
                // method returns null.
                if (dictionary != null)
                {
                    // All four shop tables search the same shopIcons array, so that array must
                    // hold every name they list.
                    tokenIcon = FindSprite(identificator.Level, dictionary, shopIcons);
                }
            }

            return tokenIcon;
        }

        public Sprite GetBoxIcon(BoxType boxType)
        {
            return FindSprite(boxType, boxIconsDictionary, boxIcons);
        }

        public Sprite GetRankIcon(int rankIndex)
        {
            return FindSprite(rankIndex, rankIconsDictionary, rankIcons);
        }

        public Sprite GetBigBoxIcon(BoxType boxType)
        {
            return FindSprite(boxType, bigBoxIconsDictionary, boxBigIcons);
        }

        public Sprite GetTokenIcon(TokenType tockenType)
        {
            return FindSprite(tockenType, cardIconsDictionary, cardIcons);
        }

        public Sprite GetTokenInfoIcon(TokenType tockenType)
        {
            return FindSprite(tockenType, cardIconsDictionary, cardInfoIcons);
        }

        public Sprite GetWeaponTypeIcon(WeaponType type)
        {
            return FindSprite(type, classIconsDictionary, classIcons);
        }

        public Sprite GetDailyRewardsIcon(GiftType type)
        {
            var icon = FindSprite(type, dailyRevardIconsDictionary, dailyRevardIconSprites);
            return icon;
        }

        /// <summary>
        /// Soft and Hard items are resolved by level and every other type by the type itself; a
        /// Hard item of level 2 resolves to "Gold2".
        /// </summary>
        public Sprite GetWheelItemIcon(WheelItem item)
        {
            Sprite icon;

            if (item.Type == WheelItem.WheelItemType.Soft)
            {
                icon = FindSprite(item.Level, wheelSoftIconsDictionary, wheelsItemSprites);
            }
            else if (item.Type == WheelItem.WheelItemType.Hard)
            {
                icon = FindSprite(item.Level, wheelHardIconsDictionary, wheelsItemSprites);
            }
            else
            {
                icon = FindSprite(item.Type, wheelChestIconsDictionary, wheelsItemSprites);
            }

            return icon;
        }

        /// <summary>
        /// Looks up the key and falls back to the table's first enumerated entry when it is absent,
        /// so an unknown key still returns a sprite. The table must therefore be non-empty, because
        /// First() throws on an empty one.
        /// </summary>
        private Sprite FindSprite<T>(T item, Dictionary<T, string> dictionary, Sprite[] array)
        {
            string resName;
            if (!dictionary.TryGetValue(item, out resName))
            {
                // After this fallback the key no longer matters; only the chosen name is used for
                // the array scan.
                resName = dictionary.First().Value;
            }
            // Matches names exactly and case-sensitively, unlike GetFlagIcon. Returns null when
            // the array is null or no sprite has that name.
            return array != null ? array.FirstOrDefault(x => x.name.Equals(resName)) : null;
        }

        /// <summary>
        /// Only Currency, Inapp, Consumable and Chest have tables; any other product type returns
        /// null.
        /// </summary>
        private Dictionary<int, string> GetShopTypeDictionary(ProductType productType)
        {
            Dictionary<int, string> dictionary = null;
            switch (productType)
            {
                case ProductType.Currency:
                    dictionary = shopCurrencyIconsDictionary;
                    break;
                case ProductType.Inapp:
                    dictionary = shopInappHardIconsDictionary;
                    break;
                case ProductType.Consumable:
                    dictionary = shopConsumableIconsDictionary;
                    break;
                case ProductType.Chest:
                    dictionary = shopChestIconsDictionary;
                    break;
            }
            return dictionary;
        }
    }
}
