/*
 * Holds the player's profile, currencies, cards, boxes and cosmetic choices, and raises a change
 * notification for each property whose stored value changes. Each response type from player
 * actions has its own UpdateValue overload; the overload copies only the fields that action
 * touches. Soft and hard currency go through setters that log gains or spends to analytics.
 * Several overloads play purchase sounds or raise BoxOpened, and they compare the old values with
 * the incoming ones before they overwrite them. Card lists pass through HandlingNewCards or
 * UpdatedWithSavedNewItems, which drop entries without an Item and keep or set the IsNew flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Status;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
    /// <summary>
    /// Every setter except those of the cosmetic slots and CountGameSave is private, so state
    /// changes only through the UpdateValue overloads and the reset helper in this class.
    /// </summary>
    public class MetaData : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Carries the loot received and the box type it came from. Overloads that raise it with a
        /// plain Invoke first check for subscribers, and in those overloads the box-open analytics
        /// call happens only when a subscriber exists.
        /// </summary>
        public event Action<Tuple<LootDef, BoxType>> BoxOpened;
        
        #region Fields

        private int level;
        private int powerPoints;
        /// <summary>
        /// Currency values are kept in SecretLongNumber rather than long. Its WasSet flag tells the
        /// setters whether a previous value exists to diff against for analytics.
        /// </summary>
        private SecretLongNumber hard;
        private SecretLongNumber soft;
        private int aidKitCount;
        private int victoryPoints;
        private int experience;
        private int nicknameChangeCount;
        /// <summary>
        /// Zero is treated as "not yet received" by the PowerLevel setter, so the first real value
        /// does not reinitialise the shop.
        /// </summary>
        private int powerLevel;
        private int health;
        private IEnumerable<BlueprintDef> cards;
        private IEnumerable<BoxDef> boxes;
        private BoxType nextBoxType;
        private int gameCount;
        private int receivedPoints;
        private string userName;
        private int ratingPoints;
        private string code;
        private Skin[] skins;
        private string body;
        private string head;
        private string legs;
        private string spray;
        private string backpack;
        private string suit;

        #endregion

        #region Props
        
        public string Code
        {
            get => code;
            private set
            {
                if (value == code) return;
                code = value;
                OnPropertyChanged();
            }
        }
        
        public int RatingPoints
        {
            get => ratingPoints;
            private set
            {
                if (value == ratingPoints) return;
                ratingPoints = value;
                OnPropertyChanged();
            }
        }
        
        public int Level
        {
            get => level;
            private set
            {
                if (value == level) return;
                level = value;
                OnPropertyChanged();
            }
        }

        public int PowerPoints
        {
            get => powerPoints;
            private set
            {
                if (value == powerPoints) return;
                powerPoints = value;
                OnPropertyChanged();
            }
        }
        
        public int GameCount
        {
            get => gameCount;
            private set
            {
                if (value == gameCount) return;
                gameCount = value;
                OnPropertyChanged();
            }
        }
        
        public int ReceivedPoints
        {
            get => receivedPoints;
            private set
            {
                if (value == receivedPoints) return;
                receivedPoints = value;
                OnPropertyChanged();
            }
        }
        
        public long Soft
        {
            // The value is read straight from the wrapper, so after ResetSoftAndHard it returns
            // whatever the wrapper holds after its reset.
            get => soft.Value;
            private set
            {
                // On the very first assignment, or after a reset, WasSet is false. In that case
                // even an equal value is stored, and nothing is logged as income or spending.
                if (soft.WasSet && value == soft.Value) return;
                if (soft.WasSet)
                {
                    // The signed difference picks the event. For example, going from 100 to 80
                    // gives -20 and logs a spend of -20, while 80 to 100 logs a gain of 20. A
                    // difference of zero cannot reach this point once WasSet is true.
                    var diffSoft = value - soft.Value;
                    if (diffSoft >= 0)
                    {
                        AnalyticsWrapper.LogGetSoft(diffSoft, AnalyticEvents.GetSoft);
                    }
                    else
                    {
                        AnalyticsWrapper.LogSpentSoft(diffSoft, AnalyticEvents.SpendSoft);
                    }
                    
                    AnalyticsWrapper.UpdateUserDataIfNeeded();
                }
                soft.Value = value;
                OnPropertyChanged();
            }
        }

        public long Hard
        {
            get => hard.Value;
            private set
            {
                // Same rule as Soft: the first set, or a set after a reset, stores silently, and
                // later changes log a signed difference such as 50 to 30, which logs a spend of
                // -20.
                if (hard.WasSet && value == hard.Value) return;
                if (hard.WasSet)
                {
                    var diffHard = value - hard.Value;
                    if (diffHard >= 0)
                    {
                        AnalyticsWrapper.LogGetHard(diffHard, AnalyticEvents.GetHard);
                    }
                    else
                    {
                        AnalyticsWrapper.LogSpentHard(diffHard, AnalyticEvents.SpendHard);
                    }
                    
                    AnalyticsWrapper.UpdateUserDataIfNeeded();
                }
                hard.Value = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<BlueprintDef> Cards
        {
            get => cards;
            private set
            {
                // Entries whose Item is null are dropped before storing, so consumers of Cards can
                // rely on Item being non-null. The result is materialised into an array.
                var newValue = value.Where(x => x.Item != null).ToArray();
                if (Equals(newValue, cards)) return;
                cards = newValue;
                OnPropertyChanged();
            }
        }

        public IEnumerable<BoxDef> Boxes
        {
            get => boxes;
            private set
            {
                if (Equals(value, boxes)) return;
                boxes = value;
                OnPropertyChanged();
            }
        }

        public int AidKitCount
        {
            get => aidKitCount;
            private set
            {
                if (value == aidKitCount) return;
                aidKitCount = value;
                OnPropertyChanged();
            }
        }

        public int VictoryPoints
        {
            get => victoryPoints;
            private set
            {
                if (value == victoryPoints) return;
                victoryPoints = value;
                OnPropertyChanged();
            }
        }

        public int Experience
        {
            get => experience;
            private set
            {
                if (value == experience) return;
                experience = value;
                OnPropertyChanged();
            }
        }

        public int NicknameChangeCount
        {
            get => nicknameChangeCount;
            private set
            {
                if (value == nicknameChangeCount) return;
                nicknameChangeCount = value;
                OnPropertyChanged();
            }
        }

        public int PowerLevel
        {
            get => powerLevel;
            private set
            {
                if (value == powerLevel) return;
                // The shop is reinitialised only on a real change from a known level, for example
                // 3 to 4. The first assignment from 0 to 3 does not trigger it. The call runs
                // before the new value is stored and before the notification goes out.
                if (powerLevel != default && powerLevel != value)
                    ShopManager.Instance.Init();
            
                powerLevel = value;
                OnPropertyChanged();
            }
        }

        public BoxType NextBoxType
        {
            get => nextBoxType;
            private set
            {
                if (value == nextBoxType) return;
                nextBoxType = value;
                OnPropertyChanged();
            }
        }

        public int Health
        {
            get => health;
            private set
            {
                if (value == health) return;
                health = value;
                OnPropertyChanged();
            }
        }

        public Skin[] Skins
        {
            get => skins;
            private set
            {
                if (Equals(value, skins)) return;
                skins = value;
                OnPropertyChanged();
            }
        }

        public string Body
        {
            get => body;
            set
            {
                if (value == body) return;
                body = value;
                OnPropertyChanged();
            }
        }

        public string Head
        {
            get => head;
            set
            {
                if (value == head) return;
                head = value;
                OnPropertyChanged();
            }
        }

        public string Legs
        {
            get => legs;
            set
            {
                if (value == legs) return;
                legs = value;
                OnPropertyChanged();
            }
        }

        public string Spray
        {
            get => spray;
            set
            {
                if (value == spray) return;
                spray = value;
                OnPropertyChanged();
            }
        }

        public string Backpack
        {
            get => backpack;
            set
            {
                if (value == backpack) return;
                backpack = value;
                OnPropertyChanged();
            }
        }

        public string Suit
        {
            get => suit;
            set
            {
                suit = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public string UserName
        {
            get => userName;
            private set
            {
                if (value == userName) return;
                userName = value;
                OnPropertyChanged();
            }
        }
        
        public int CountGameSave
        {
            // This value has no backing field; it reads and writes PrefsStorage directly, so it
            // persists outside this object and is shared with anything else using that storage.
            get => PrefsStorage.Instance.CountGameSave;
            set
            {
                if (value == PrefsStorage.Instance.CountGameSave) return;
                PrefsStorage.Instance.CountGameSave = value;
                OnPropertyChanged();
            }
        }

        #region Update Values Meta

        /// <summary>
        /// Full refresh from a player payload. PowerLevel is set first, so any shop
        /// reinitialisation happens before the other properties announce their changes.
        /// </summary>
        public void UpdateValue(PlayerMetaDataDef playerMetaData)
        {
            PowerLevel = playerMetaData.PowerLevel;
            
            Body = playerMetaData.Body;
            Head = playerMetaData.Head;
            Legs = playerMetaData.Legs;
            Spray = playerMetaData.Spray;
            Backpack = playerMetaData.Backpack;
            Suit = playerMetaData.Suit;
            UserName = playerMetaData.UserName;
            Code = playerMetaData.Code;
            Level = playerMetaData.Level;
            PowerPoints = playerMetaData.Power;
            // If the wrapper has not been set yet, this first assignment logs no currency
            // analytics, so a fresh load is not reported as income.
            Soft = playerMetaData.Soft;
            RatingPoints = playerMetaData.RatingPoints;
            
            // IsNew flags are set again from the ids saved in the player's settings, so "new"
            // markers survive a full reload.
            Cards = UpdatedWithSavedNewItems(playerMetaData.Blueprints, playerMetaData.Settings.NewItems);
            Boxes = playerMetaData.Boxes;
            Hard = playerMetaData.Hard;
            Experience = playerMetaData.Experience;
            NicknameChangeCount = playerMetaData.NicknameChangeCount;
            VictoryPoints = playerMetaData.VictoryPoints;
            // A default box type in the payload is ignored, so the previously known next box type
            // is kept instead of being cleared.
            if (playerMetaData.NextBoxType != default) NextBoxType = playerMetaData.NextBoxType;
            Health = playerMetaData.Health;
            ReceivedPoints = playerMetaData.ReceivedPoints;
            GameCount = playerMetaData.GameCount;
            // The medkit count is derived from the equipment list by MetaSettings rather than read
            // as a field.
            AidKitCount = MetaSettings.GetMedkitCount(playerMetaData.Equipments);

            Skins = playerMetaData.Skins;
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }
        
        /// <summary>
        /// Analytics is called first, while Hard and the field userName still hold the pre-change
        /// values, so the log can compare before and after.
        /// </summary>
        public void UpdateValue(PlayerNickNameUpdatedDef savedPlayer)
        {
            AnalyticsWrapper.LogChangeNickname(savedPlayer, Hard, userName);
            var player = savedPlayer.Player;
            UserName = player.UserName;
            Hard = player.Hard;
            NicknameChangeCount = player.NicknameChangeCount;
            Soft = player.Soft;
        }

        /// <summary>
        /// Only the name and the cosmetic slots are copied. Currencies, cards and boxes stay as
        /// they were.
        /// </summary>
        public void UpdateValue(AuthResult savedPlayer)
        {
            var player = savedPlayer.Player;

            UserName = player.UserName;
            Body = player.Body;
            Head = player.Head;
            Legs = player.Legs;
            Spray = player.Spray;
            Backpack = player.Backpack;
            Suit = player.Suit;
        }

        /// <summary>
        /// Logged before any field changes, so the analytics call receives the Soft and Hard
        /// balances from before the purchase.
        /// </summary>
        public void UpdateValue(AuthResult buySkin, Skin skin)
        {
            AnalyticsWrapper.LogBuySkinPurchase(buySkin, skin, Soft, Hard);
            var player = buySkin.Player;

            // PowerLevel is again assigned first so the shop reinitialisation runs before the
            // dependent values update.
            PowerLevel = player.PowerLevel;
            Level = player.Level;
            PowerPoints = player.Power;
            Soft = player.Soft;
            
            Cards = UpdatedWithSavedNewItems(player.Blueprints, player.Settings.NewItems);
            Boxes = player.Boxes;
            Hard = player.Hard;
            Experience = player.Experience;
            NicknameChangeCount = player.NicknameChangeCount;
            VictoryPoints = player.VictoryPoints;
            if (player.NextBoxType != default) NextBoxType = player.NextBoxType;
            Health = player.Health;
            ReceivedPoints = player.ReceivedPoints;
            GameCount = player.GameCount;
            AidKitCount = MetaSettings.GetMedkitCount(player.Equipments);
            Skins = player.Skins;
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        /// <summary>
        /// The purchase is logged with the pre-purchase Soft and Hard, and then the whole player
        /// state is copied from the response.
        /// </summary>
        public void UpdateValue(ShopBuyUpdatedDef buyOffer, Offer offer)
        {
            AnalyticsWrapper.LogBuyActionPurchase(buyOffer, offer, Soft, Hard);
            var metaDef = buyOffer.Player;
            
            Body = metaDef.Body;
            Head = metaDef.Head;
            Legs = metaDef.Legs;
            Spray = metaDef.Spray;
            Backpack = metaDef.Backpack;
            Suit = metaDef.Suit;
            UserName = metaDef.UserName;
            Level = metaDef.Level;
            PowerLevel = metaDef.PowerLevel;
            PowerPoints = metaDef.Power;
            Soft = metaDef.Soft;
            
            Cards = UpdatedWithSavedNewItems(metaDef.Blueprints, metaDef.Settings.NewItems);
            Boxes = metaDef.Boxes;
            Hard = metaDef.Hard;
            Experience = metaDef.Experience;
            NicknameChangeCount = metaDef.NicknameChangeCount;
            VictoryPoints = metaDef.VictoryPoints;
            if (metaDef.NextBoxType != default) NextBoxType = metaDef.NextBoxType;
            Health = metaDef.Health;
            ReceivedPoints = metaDef.ReceivedPoints;
            GameCount = metaDef.GameCount;
            AidKitCount = MetaSettings.GetMedkitCount(metaDef.Equipments);
            
            Skins = metaDef.Skins;

            // This overload always reports the loot as a Premium2 box. Both the event and the
            // box-open analytics happen only when someone is subscribed.
            if (BoxOpened != null)
            {
                BoxOpened
                    .Invoke(new Tuple<LootDef, BoxType>(buyOffer.Loot, BoxType.Premium2));
                AnalyticsWrapper.LogOpenBox(BoxType.Premium2, buyOffer.Loot);
            }
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        #endregion

        #region Update Values Box

        public void UpdateValueBoxSpawn(AuthResult boxSpawn)
        {
            // The next box type is captured before it is overwritten, because the analytics call
            // reports the box that was just spawned, not the upcoming one.
            var previous = NextBoxType;
            VictoryPoints = boxSpawn.Player.VictoryPoints;
            NextBoxType = boxSpawn.Player.NextBoxType;
            Boxes = boxSpawn.Player.Boxes;
            AnalyticsWrapper.LogSpawnBox(previous);
        }

        /// <summary>
        /// A tap only changes box state such as timers or readiness, so the box list is the only
        /// thing refreshed.
        /// </summary>
        public void UpdateValueBoxTap(AuthResult boxTap)
        {
            Boxes = boxTap.Player.Boxes;
        }

        public void UpdateValue(BoxSkipTimeByHardDef skipTimeDef, BoxType boxType)
        {
            // Logged before Hard is updated, so analytics receives the balance from before the
            // skip was paid for.
            AnalyticsWrapper.LogSkipTime(skipTimeDef, boxType, Hard);
            Boxes = skipTimeDef.Player.Boxes;
            Hard = skipTimeDef.Player.Hard;
        }
        
        /// <summary>
        /// An ad skip costs no currency, so only the boxes are refreshed; Hard is passed to
        /// analytics for context only.
        /// </summary>
        public void UpdateValue(BoxSkipTimeViaAd skipTime, BoxType boxType)
        {
            AnalyticsWrapper.LogSkipTime(skipTime, boxType, Hard);
            Boxes = skipTime.Player.Boxes;
        }

        #endregion

        #region Update Values Blueprint

        public void UpdateValue(AuthResult cardUpgrade, BlueprintDef blueprint)
        {
            // The cost is computed before Soft is overwritten. For example, a new balance of 300
            // against a current 500 reports -200 for the upgrade.
            AnalyticsWrapper.LogUpgradeBlueprint(blueprint, cardUpgrade.Player.Soft - Soft);
            PowerLevel = cardUpgrade.Player.PowerLevel;
            PowerPoints = cardUpgrade.Player.Power;
            Soft = cardUpgrade.Player.Soft;
            // No loot is passed, so only cards still flagged new in the current list are matched
            // by Token and rechecked.
            Cards = HandlingNewCards(Cards, cardUpgrade.Player.Blueprints);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(OpenBoxDef openBox, BoxType boxType)
        {
            Soft = openBox.Player.Soft;
            PowerLevel = openBox.Player.PowerLevel;
            PowerPoints = openBox.Player.Power;
            // The loot is passed so that cards that came out of this box are also treated as
            // candidates for the new marker, alongside cards already flagged.
            Cards = HandlingNewCards(Cards, openBox.Player.Blueprints, openBox.Loot);
            Boxes = openBox.Player.Boxes;
            // Unlike the purchase overloads, the box-open analytics below runs whether or not
            // anyone handles the event.
            BoxOpened
                ?.Invoke(new Tuple<LootDef, BoxType>(openBox.Loot, boxType));
            AnalyticsWrapper.LogOpenBox(boxType, openBox.Loot);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        #endregion

        #region Update Values Additional
        public void UpdateValue(AdditionalCardDef additionalCard, BoxType boxType)
        {
            // Only cards change here; loot-driven new-card handling works as it does for opening a
            // box.
            Cards = HandlingNewCards(Cards, additionalCard.Player.Blueprints, additionalCard.Loot);
            AnalyticsWrapper.LogAdditionalCard(boxType, additionalCard);
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }
        #endregion

        /// <summary>
        /// Most fields are copied first, but Hard, Soft and the medkit count are held back until
        /// the end so the sound checks below can compare old and incoming values.
        /// </summary>
        public void UpdateValue(TwistWheelReward twistWheelDef)
        {
            var metaDef = twistWheelDef.Player;
            
            Body = metaDef.Body;
            Head = metaDef.Head;
            Legs = metaDef.Legs;
            Spray = metaDef.Spray;
            Backpack = metaDef.Backpack;
            Suit = metaDef.Suit;
            Level = metaDef.Level;
            PowerPoints = metaDef.Power;
            PowerLevel = metaDef.PowerLevel;
            
            Cards = UpdatedWithSavedNewItems(metaDef.Blueprints, metaDef.Settings.NewItems);
            Boxes = metaDef.Boxes;
            Experience = metaDef.Experience;
            NicknameChangeCount = metaDef.NicknameChangeCount;
            VictoryPoints = metaDef.VictoryPoints;
            if (metaDef.NextBoxType != default) NextBoxType = metaDef.NextBoxType;
            Health = metaDef.Health;
            ReceivedPoints = metaDef.ReceivedPoints;
            GameCount = metaDef.GameCount;

            Skins = metaDef.Skins;

            var aidKit = MetaSettings.GetMedkitCount(metaDef.Equipments);
            // A default box type means the wheel reward was not a box. In that case, and also when
            // there are no subscribers, the sound branch runs instead.
            var boxType = twistWheelDef.Item.GetBoxType();
            if (boxType != default && BoxOpened != null)
            {
                BoxOpened
                    .Invoke(new Tuple<LootDef, BoxType>(twistWheelDef.Loot, boxType));
                AnalyticsWrapper.LogOpenBox(boxType, twistWheelDef.Loot);
            }
            else
            {
                // Each sound plays only when its resource grows. For example, Soft going from 100
                // to 150 plays the money sound, while a drop or no change plays nothing.
                if (Soft < metaDef.Soft)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(
                        Navigation.WxScene.Menu, 
                        Sound.BuyMoney);

                if (Hard < metaDef.Hard)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(
                        Navigation.WxScene.Menu, 
                        Sound.BuyGems);

                if (AidKitCount < aidKit)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(
                        Navigation.WxScene.Menu, 
                        Sound.BuyMedkit);
            }
            
            // The currencies are assigned only after the comparisons above; moving these lines
            // earlier would silence every sound.
            Hard = metaDef.Hard;
            Soft = metaDef.Soft;
            AidKitCount = aidKit;
        }
        
        /// <summary>
        /// After a match the next box type is taken as sent, even if it is the default, unlike the
        /// other overloads, which skip a default.
        /// </summary>
        public void UpdateValue(MachSaveDef machSave)
        {
            VictoryPoints = machSave.Player.VictoryPoints;
            Level = machSave.Player.Level;
            Experience = machSave.Player.Experience;
            NicknameChangeCount = machSave.Player.NicknameChangeCount;
            NextBoxType = machSave.Player.NextBoxType;
            Hard = machSave.Player.Hard;
            Soft = machSave.Player.Soft;
            Health = machSave.Player.Health;
            // A null equipment list leaves the current medkit count untouched instead of
            // recomputing it.
            if (machSave.Player.Equipments != null)
                AidKitCount = MetaSettings.GetMedkitCount(machSave.Player.Equipments);
            
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(UseGiftDef getGift)
        {
            var playerDef = getGift.Player;
            // When the gift carries no equipment list, the current count is reused, so the medkit
            // sound cannot fire and the count stays the same.
            var aidKit = playerDef.Equipments != null
                ? MetaSettings.GetMedkitCount(playerDef.Equipments)
                : AidKitCount;
            
            // The comparisons run before the assignments below, which is what lets each sound
            // detect an increase.
            if (Soft < playerDef.Soft)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMoney);
            
            if (Hard < playerDef.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyGems);
            
            if (AidKitCount < aidKit)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMedkit);
            
            Hard = playerDef.Hard;
            Soft = playerDef.Soft;
            AidKitCount = aidKit;
            
            AnalyticsWrapper.UpdateUserDataIfNeeded();
        }

        public void UpdateValue(ShopBuyUpdatedDef purchaseUpdated, ShopProductDef product)
        {
            // Logged with the pre-purchase balances. Hard is saved separately because it is
            // overwritten on the next line but is still needed for the gem-sound check.
            AnalyticsWrapper.LogMadePurchase(purchaseUpdated, product, Soft, Hard);
            var oldHard = Hard;
            Hard = purchaseUpdated.Player.Hard;
            Soft = purchaseUpdated.Player.Soft; 
            PowerLevel = purchaseUpdated.Player.PowerLevel;
            
            // The explicit user-data update runs only when power changes. Currency changes already
            // trigger the same update inside the Soft and Hard setters.
            if (purchaseUpdated.Player.Power != PowerPoints)
            {
                PowerPoints = purchaseUpdated.Player.Power;
                AnalyticsWrapper.UpdateUserDataIfNeeded();
            }

            Cards = HandlingNewCards(Cards, purchaseUpdated.Player.Blueprints, purchaseUpdated.Loot);
            AidKitCount = MetaSettings.GetMedkitCount(purchaseUpdated.Player.Equipments);
            
            // Currency and consumable products play their sound on type alone. An in-app product
            // plays the gem sound only if hard currency actually rose, as in oldHard 10 going to
            // 60.
            if (product.Type == ProductType.Currency)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMoney);

            if (product.Type == ProductType.Inapp && oldHard < purchaseUpdated.Player.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyGems);
            
            if (product.Type == ProductType.Consumable)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMedkit);
            
            // For chest products the box type is parsed from the product's item string, and then
            // it is handled like an opened box, but only when a subscriber exists.
            if (product.Type == ProductType.Chest && BoxOpened != null)
            {
                var boxType = BoxTypeExtensions.GetBoxTypeFromString(product.Item);
                BoxOpened
                    .Invoke(new Tuple<LootDef, BoxType>(purchaseUpdated.Loot, boxType));
                AnalyticsWrapper.LogOpenBox(boxType, purchaseUpdated.Loot);
            }
        }

        /// <summary>
        /// Each currency is compared with the incoming value and then assigned immediately, so each
        /// sound check sees the old value of its own currency.
        /// </summary>
        public void UpdateValue(QuestRevard questReward)
        {
            var metaDef = questReward.Player;
            Body = metaDef.Body;
            Head = metaDef.Head;
            Legs = metaDef.Legs;
            Spray = metaDef.Spray;
            Backpack = metaDef.Backpack;
            Suit = metaDef.Suit;
            UserName = metaDef.UserName;
            Level = metaDef.Level;
            PowerPoints = metaDef.Power;
            PowerLevel = metaDef.PowerLevel;
            RatingPoints = metaDef.RatingPoints;
            
            Cards = UpdatedWithSavedNewItems(metaDef.Blueprints, metaDef.Settings.NewItems);
            Boxes = metaDef.Boxes;
            Experience = metaDef.Experience;
            NicknameChangeCount = metaDef.NicknameChangeCount;
            VictoryPoints = metaDef.VictoryPoints;
            if (metaDef.NextBoxType != default) NextBoxType = metaDef.NextBoxType;
            Health = metaDef.Health;
            ReceivedPoints = metaDef.ReceivedPoints;
            GameCount = metaDef.GameCount;
            
            Skins = metaDef.Skins;

            if (Soft < metaDef.Soft)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMoney);
            Soft = metaDef.Soft;
            
            if (Hard < metaDef.Hard)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyGems);
            Hard = metaDef.Hard;
            
            // The count is computed once and used both for the sound comparison and for the
            // assignment.
            var newAidKitCount = MetaSettings.GetMedkitCount(metaDef.Equipments);
            if (AidKitCount < newAidKitCount)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(
                    Navigation.WxScene.Menu, 
                    Sound.BuyMedkit);
            AidKitCount = newAidKitCount;
        }

        /// <summary>
        /// Looks up the refreshed copy of a box by Id in the current list and returns null when
        /// that box is no longer present.
        /// </summary>
        public BoxDef GetCurrentChest(BoxDef oldChest)
        {
            return Boxes.FirstOrDefault(x => x.Id.Equals(oldChest.Id));
        }
        
        #region Reset Helpers

        /// <summary>
        /// Сброс софт и хард осуществляется для правильной аналитики, что валюта получается и перед этим переменная
        /// сбрасывается
        /// </summary>
        public void ResetSoftAndHard()
        {
            // After this, the next Soft and Hard assignments are treated as first values and
            // produce no gain or spend analytics.
            soft.ResetValue();
            hard.ResetValue();
        }

        public PlayerSaveDef ToPlayerSettingsDef()
        {
            // Spray and Backpack fall back to fixed default ids when unset. The other slots and
            // the nickname are passed through as they are, including null.
            return new PlayerSaveDef
            {
                BodySkin = Body,
                HeadSkin = Head,
                LegsSkin = Legs,
                SpraySkin = Spray ?? "Spray-Spray1",
                BackpackSkin = Backpack ?? "Backpack-BackpackDefault:Backpack1",
                SuitSkin = Suit,
                Nickname = UserName
            };
        }
        #endregion
        
        /// <summary>
        /// Returns every incoming card that has an Item. Only a subset, the candidates, has
        /// CheckIsNew run against the old list, which is how new markers carry over between
        /// updates.
        /// </summary>
        private IEnumerable<BlueprintDef> HandlingNewCards(IEnumerable<BlueprintDef> oldCards, IEnumerable<BlueprintDef> newCards, LootDef loot = null)
        {
            // A null old list is treated as empty, so a first call with no prior cards still
            // works; entries without an Item are removed from both lists.
            var oldCardsArray = (oldCards as BlueprintDef[] ?? oldCards?.ToArray() ?? new BlueprintDef[0]).Where(x => x.Item != null).ToArray();
            var newCardsArray = (newCards as BlueprintDef[] ?? newCards.ToArray()).Where(x => x.Item != null).ToArray();

            // This query is lazy and is re-evaluated for each candidate test. It selects the old
            // cards that still carry the new marker.
            var stillNewLabel = oldCardsArray.Where(x => x.IsNew);
            
            IEnumerable<BlueprintDef> newCardsForSheet;
            if (loot != null)
            {
                var cardsInLoot = loot.Blueprints.Where(x => x.Item != null).ToArray();
                // With loot, a card is a candidate when its Item.Id matches a still-new old card
                // or any card in the loot. For example, old A (new) and B, incoming A, B, C, and
                // loot containing C gives the candidates A and C.
                newCardsForSheet = newCardsArray.Where(x => stillNewLabel.Any(y => Equals(y.Item.Id, x.Item.Id)) || cardsInLoot.Any(y => Equals(y.Item.Id, x.Item.Id)));
            }
            else
            {
                // Without loot, candidates are matched on Token instead of Item.Id, so only cards
                // already marked new are rechecked.
                newCardsForSheet = newCardsArray.Where(x => stillNewLabel.Any(y => y.Token == x.Token));
            }
            
            foreach (var newCard in newCardsForSheet)
            {
                newCard.CheckIsNew(oldCardsArray);
            }

            return newCardsArray;
        }

        /// <summary>
        /// Marks incoming cards as new when their Item.Id appears in the saved id list. It never
        /// clears IsNew, so flags already set on the incoming cards are kept.
        /// </summary>
        private static IEnumerable<BlueprintDef> UpdatedWithSavedNewItems(IEnumerable<BlueprintDef> cards, IReadOnlyCollection<string> itemsIds)
        {
            var cardsArray = (cards as BlueprintDef[] ?? cards.ToArray()).Where(x => x.Item != null).ToArray();
            // A null or empty id list skips the marking and returns the filtered cards unchanged,
            // for example ids ["x"] with cards x and y marks only x.
            if (itemsIds != null && itemsIds.Count > 0)
            {
                var itemsBlueprints = cardsArray.Where(x => itemsIds.Contains(x.Item.Id));

                foreach (var item in itemsBlueprints)
                    item.IsNew = true;
            }
            
            return cardsArray;
        }
    }
}
