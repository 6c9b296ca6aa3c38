/*
 * Collects game events, builds a parameter dictionary for each one from server responses and local
 * prefs, and sends them as Facebook app events through one private sender that skips sending in
 * the editor and before FB is initialized. One-time events go through LogSingleEvent, which uses a
 * SingleEvents record loaded once from PrefsStorage. The four currency helpers all go through
 * LogCurrency. The purchase and skip-time methods get their amounts by subtracting a balance the
 * caller passes in from the balance in the server response. Callers must therefore pass the
 * balance they had before the response was applied. Several methods pass one dictionary to several
 * events, and each helper can add keys to it along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Models.Shop;
using static ObvaRix.Mars.Services.UnityAdsBehaviour;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Analytics
{
    public static class AnalyticsWrapper
    {
        /// <summary>
        /// Prepended to the item id in LogUpgradeBlueprint, so item id 12 becomes "w12".
        /// </summary>
        private const string WeaponPrefix = "w";

        /// <summary>
        /// Static, so Initialize logs InitialisedApp at most once while this class stays loaded.
        /// </summary>
        private static bool isInitialized;
        private static SingleEvents sentSingleEvents;

        /// <summary>
        /// Loaded from PrefsStorage on first access and then cached. Later changes reach storage
        /// only through SaveEventsAsSent.
        /// </summary>
        private static SingleEvents SentSingleEvents => sentSingleEvents ?? (sentSingleEvents = PrefsStorage.Instance.SendedSingleEvents);
        
        /// <summary>
        /// Read from PrefsStorage on every access, so the value is not cached here.
        /// </summary>
        private static int SessionNumber => PrefsStorage.Instance.SessionNumber;

        public static void Initialize()
        {
            if (isInitialized) return;

            isInitialized = true;

            LogSingleEvent(SingleAnalyticEvents.InitialisedApp);
        }

        public static void UpdateUserDataIfNeeded()
        {
        }

        /// <summary>
        /// The regular event name is sent on every call. The single-event name is sent only the
        /// first time the event is seen. The event is added to the record before sending, and the
        /// record is saved after. The mark is saved even when LogEvent skips sending because FB is
        /// not ready.
        /// </summary>
        public static void LogSingleEvent(SingleAnalyticEvents eventItem, Dictionary<string, object> data = null)
        {
            LogEvent(eventItem.GetRegularEventName(), data);
            if (SentSingleEvents.Contains(eventItem)) return;

            SentSingleEvents.AddEvent(eventItem);
            LogEvent(eventItem.GetSingleEventName(), data);
            SentSingleEvents.SaveEventsAsSent();
        }

        public static void LogChangeNickname(PlayerNickNameUpdatedDef nickNameUpdated, long currentHard, string oldNickName)
        {
            // Holds the hard balance from the response after the rename. The delta is new minus
            // old, so a balance that goes from 100 to 70 gives -30.
            var spentSoft = nickNameUpdated.Player.Hard;
            var delta = spentSoft - currentHard;
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.NicknameChangeCount.ToString(), nickNameUpdated.Player.NicknameChangeCount},
                {AnalyticDataNames.OldNickname.ToString(), oldNickName},
                {AnalyticDataNames.NewNickname.ToString(), nickNameUpdated.Player.UserName},
                {AnalyticDataNames.HardCount.ToString(), delta}
            };

            // Only a decrease counts as spending. The negative delta is logged as it is. HardCount
            // is already in data, so LogCurrency leaves it unchanged.
            if (delta < 0)
            {
                LogSpentHard(delta, AnalyticEvents.SpendHardOnChangeNick, data);
            }

            // Logged whether or not the rename cost anything.
            LogSingleEvent(SingleAnalyticEvents.LimitedChangeNickname, data);
        }

        public static void LogAdditionalCard(BoxType boxType, AdditionalCardDef additionalCard)
        {
            // Each blueprint becomes an anonymous token-type and count pair, and the whole set is
            // sent as an array.
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
                {AnalyticDataNames.PowerLevel.ToString(), MetaManager.Instance.MetaData.PowerLevel},
                {
                    AnalyticDataNames.Blueprints.ToString(),
                    additionalCard.Loot.Blueprints.Select(x => new {x.Token.Type, x.Count}).ToArray()
                }
            };

            LogEvent(AnalyticEvents.AdditionalCardByAd, data);
        }

        public static void LogOpenBox(BoxType boxType, LootDef loot)
        {
            // A null loot gives a null blueprint entry and a soft count of 0.
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
                {AnalyticDataNames.PowerLevel.ToString(), MetaManager.Instance.MetaData.PowerLevel},
                {
                    AnalyticDataNames.Blueprints.ToString(),
                    loot?.Blueprints.Select(x => new {x.Token.Type, x.Count}).ToArray()
                },
                {AnalyticDataNames.SoftCount.ToString(), loot?.Soft ?? 0}
            };

            // Both events share the same dictionary.
            LogSingleEvent(SingleAnalyticEvents.OpenBox, data);
            LogEvent(AnalyticEvents.GetSoftFromBox, data);
        }

        public static void LogSpawnBox(BoxType boxType)
        {
            var playerPreferences = PlayerPreferencesManager.Instance.PlayerPreferences;
            // CountSpawnedBoxes is read from player preferences as it is now. This method does not
            // change it.
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.SessionNumber.ToString(), SessionNumber},
                {AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
                {AnalyticDataNames.CountSpawnedBoxes.ToString(), playerPreferences.CountSpawnedBoxes}
            };

            LogEvent(AnalyticEvents.SpawnBox, data);
        }

        /// <summary>
        /// The four currency helpers differ only in the data key and the default event. None of
        /// them changes the sign, so a spend is logged with whatever sign the caller passes.
        /// </summary>
        public static void LogGetSoft(long soft, AnalyticEvents customEvent = AnalyticEvents.GetSoft,
            Dictionary<string, object> data = null)
        {
            LogCurrency(AnalyticDataNames.SoftCount, soft, customEvent, data);
        }

        public static void LogSpentSoft(long soft, AnalyticEvents customEvent = AnalyticEvents.SpendSoft,
            Dictionary<string, object> data = null)
        {
            LogCurrency(AnalyticDataNames.SoftCount, soft, customEvent, data);
        }

        public static void LogGetHard(long hard, AnalyticEvents customEvent = AnalyticEvents.GetHard,
            Dictionary<string, object> data = null)
        {
            LogCurrency(AnalyticDataNames.HardCount, hard, customEvent, data);
        }

        public static void LogSpentHard(long hard, AnalyticEvents customEvent = AnalyticEvents.SpendHard,
            Dictionary<string, object> data = null)
        {
            LogCurrency(AnalyticDataNames.HardCount, hard, customEvent, data);
        }

        /// <summary>
        /// The soft delta is added before any event is sent, so the SpendHardOnPurchase,
        /// GetSoftFromShop and MadePurchases events all carry it. If hard was spent, LogCurrency
        /// adds HardCount to the shared dictionary, so MadePurchases carries that too. A gain in
        /// hard is not logged here.
        /// </summary>
        public static void LogBuyActionPurchase(ShopBuyUpdatedDef purchaseUpdated, Offer offer, long currentSoft,
            long currentHard)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.PurchaseId.ToString(), offer.Name}
            };

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.Player.Soft - currentSoft);
            }

            var hard = purchaseUpdated.Player.Hard;
            var delta = hard - currentHard;
            if (delta < 0)
            {
                LogSpentHard(delta, AnalyticEvents.SpendHardOnPurchase, data);
            }

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                // SoftCount is already in data, so LogCurrency keeps the value that was added
                // above.
                LogGetSoft(purchaseUpdated.Player.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
            }

            LogEvent(AnalyticEvents.MadePurchases, data);
        }

        /// <summary>
        /// Follows the same steps as LogBuyActionPurchase, but takes the purchase id from the
        /// skin's RawName and the balances from an AuthResult.
        /// </summary>
        public static void LogBuySkinPurchase(AuthResult purchaseUpdated, Models.Skins.Skin skin, long currentSoft,
            long currentHard)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.PurchaseId.ToString(), skin.RawName}
            };

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.Player.Soft - currentSoft);
            }

            var hard = purchaseUpdated.Player.Hard;
            var delta = hard - currentHard;
            if (delta < 0)
            {
                LogSpentHard(delta, AnalyticEvents.SpendHardOnPurchase, data);
            }

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                LogGetSoft(purchaseUpdated.Player.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
            }

            LogEvent(AnalyticEvents.MadePurchases, data);
        }

        /// <summary>
        /// Unlike the other purchase methods, this one also logs a gain in hard. For example, going
        /// from 50 to 150 gives a delta of 100, which is logged under GetHardFromShop.
        /// </summary>
        public static void LogMadePurchase(ShopBuyUpdatedDef purchaseUpdated, ShopProductDef product, long currentSoft,
            long currentHard)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.PurchaseId.ToString(), product.Id}
            };

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.Player.Soft - currentSoft);
            }

            var hard = purchaseUpdated.Player.Hard;
            var delta = hard - currentHard;
            if (delta < 0)
            {
                LogSpentHard(delta, AnalyticEvents.SpendHardOnPurchase, data);
            }
            else if (delta > 0)
            {
                // Delta is already positive in this branch, so Math.Abs leaves it as it is.
                LogGetHard(Math.Abs(delta), AnalyticEvents.GetHardFromShop, data);
            }

            if (purchaseUpdated.Player.Soft != currentSoft)
            {
                LogGetSoft(purchaseUpdated.Player.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
            }

            LogEvent(AnalyticEvents.MadePurchases, data);
        }

        public static void LogUpgradeBlueprint(BlueprintDef blueprint, long softSpend)
        {
            // Uses the next-level item when there is one, and the current item otherwise.
            var item = blueprint.GetNextItem() ?? blueprint.Item;
            var blueprintId = string.Format("{0}{1}", WeaponPrefix, item.Id);

            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.BlueprinId.ToString(), blueprintId},
                {AnalyticDataNames.SoftCount.ToString(), softSpend},
                {AnalyticDataNames.SettingsCountSoftForNextLevel.ToString(), blueprint.CountSoftForNextLevel},
                {AnalyticDataNames.SettingsCountCardForNextLevel.ToString(), blueprint.CountCardForNextLevel},
                {AnalyticDataNames.UsingInSlot.ToString(), blueprint.IsUsing},
            };

            // All three events share one dictionary. SoftCount is already in it, so LogSpentSoft
            // does not add it again and softSpend is sent as it is, without a sign change.
            LogSingleEvent(SingleAnalyticEvents.UpgradeBlueprints, data);
            LogEvent(AnalyticEvents.GetBlueprint, data);
            LogSpentSoft(softSpend, AnalyticEvents.SpendSoftOnUpgrade, data);
        }

        /// <summary>
        /// The ad-based skip logs only the single event with its hard delta. No spend event is
        /// logged.
        /// </summary>
        public static void LogSkipTime(BoxSkipTimeViaAd skipTime, BoxType boxType, long currentHard)
        {
            var spentHard = skipTime.Player.Hard;
            var delta = spentHard - currentHard;
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.BoxType.ToString(), boxType},
                {AnalyticDataNames.HardCount.ToString(), delta}
            };

            LogSingleEvent(SingleAnalyticEvents.SkipTimeByAd, data);
        }

        /// <summary>
        /// Unlike the ad overload, this logs a spend with the delta as it is, without checking its
        /// sign.
        /// </summary>
        public static void LogSkipTime(BoxSkipTimeByHardDef skipTimeDef, BoxType boxType, long currentHard)
        {
            var spentHard = skipTimeDef.Player.Hard;
            var delta = spentHard - currentHard;
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.BoxType.ToString(), boxType},
                {AnalyticDataNames.HardCount.ToString(), delta}
            };
            LogSingleEvent(SingleAnalyticEvents.SkipTimeByHard, data);
            LogSpentHard(delta, AnalyticEvents.SpendHardOnSkipTime, data);
        }

        public static void LogFinishedGame(HiveResults hiveResults, float avgFps)
        {
            // Each null-conditional step gives an empty id when the world, the actor or the weapon
            // is missing.
            var actor = WorldProvider.Instance?.FindActor(hiveResults.Identity);
            var id = actor?.ActiveWeapon?.Id ?? "";
            // A null ItemId, or any failed lookup on the way, gives an empty string.
            var itemId = hiveResults.ItemId == null ? "" : SimpleStorage.Instance?.Db?.FindItemDef(hiveResults.ItemId)?.Id ?? "";

            // Match results are sent alongside the device's FPS, graphics quality, memory and
            // processor details, taken from Unity's SystemInfo.
            var data = new Dictionary<string, object>
            {
                {
                    AnalyticDataNames.AssembleCount.ToString(),
                    hiveResults.ConsumableReduces.Select(x => new {x.Id, x.Count}).ToArray()
                },
                {AnalyticDataNames.Experience.ToString(), hiveResults.Exp},
                {AnalyticDataNames.SoftCount.ToString(), hiveResults.Soft},
                {AnalyticDataNames.VictoryPoints.ToString(), hiveResults.Honor},
                {AnalyticDataNames.Rating.ToString(), hiveResults.Rating},
                {AnalyticDataNames.Killer.ToString(), hiveResults.Killer},
                {AnalyticDataNames.KilledBlueprinId.ToString(), itemId},
                {AnalyticDataNames.InHandBlueprinId.ToString(), id},
                {AnalyticDataNames.Place.ToString(), hiveResults.Place},
                {AnalyticDataNames.HiveId.ToString(), hiveResults.HiveId},
                {AnalyticDataNames.RewardResultsLevelUp.ToString(), hiveResults.RewardResults.LevelUp},

                {AnalyticDataNames.AwerageFps.ToString(), avgFps},
                {AnalyticDataNames.GraphicQuality.ToString(), Quality.Current},
                {AnalyticDataNames.MemorySize.ToString(), SystemInfo.systemMemorySize},
                {AnalyticDataNames.ProcessorCount.ToString(), SystemInfo.processorCount},
                {AnalyticDataNames.ProcessorFrequency.ToString(), SystemInfo.processorFrequency}
            };

            // All three events are sent with the same full dictionary.
            LogEvent(AnalyticEvents.FinishedGameResult, data);
            LogEvent(AnalyticEvents.GetSoftFromBattle, data);
            LogEvent(AnalyticEvents.GetExperience, data);
        }

        public static void LogGetDailyReward(UseGiftDef gift)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.DailyRewardDay.ToString(), gift.Reward.Id + 1},
                {AnalyticDataNames.DailyReward.ToString(), gift.Reward.Items.GetAnalyticsText()}
            };

            LogEvent(AnalyticEvents.GetDailyReward, data);
        }

        public static void LogSpinWheelDailyReward(TwistWheelDef twistWheelDef)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.SpinWheel.ToString(), twistWheelDef.Item.Type}
            };
            // A count is added only for soft or hard prizes. Other prize types send only their
            // type.
            if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Soft)
            {
                data.Add(AnalyticDataNames.SoftWheel.ToString(), twistWheelDef.Item.Count);
            }
            else if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Hard)
            {
                data.Add(AnalyticDataNames.HardWheel.ToString(), twistWheelDef.Item.Count);
            }

            LogEvent(AnalyticEvents.WheelSpinDailyReward, data);
        }

        /// <summary>
        /// Builds the same data as LogSpinWheelDailyReward but sends it under a different event.
        /// </summary>
        public static void LogGetWheelDailyReward(TwistWheelReward twistWheelDef)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.SpinWheel.ToString(), twistWheelDef.Item.Type}
            };
            if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Soft)
            {
                data.Add(AnalyticDataNames.SoftWheel.ToString(), twistWheelDef.Item.Count);
            }
            else if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Hard)
            {
                data.Add(AnalyticDataNames.HardWheel.ToString(), twistWheelDef.Item.Count);
            }

            LogEvent(AnalyticEvents.GetWheelDailyReward, data);
        }

        public static void LogGetRewardFromQuest(QuestRevard twistWheelResult)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.QuestReward.ToString(), twistWheelResult.Reward.GetAnalyticsText()}
            };

            LogEvent(AnalyticEvents.GetRewardFromQuest,data);
        }

        public static void LogStartAd(AdPlace place)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.AdCountStart.ToString(), ++PrefsStorage.Instance.AdCountStartedWatching},
                {AnalyticDataNames.AdCountViewed.ToString(), PrefsStorage.Instance.AdCountViewed},
                {AnalyticDataNames.AdPlace.ToString(), place}
            };
            LogEvent(AnalyticEvents.AdCountStartedWatching, data);
        }

        /// <summary>
        /// Mirrors LogStartAd, but this time the viewed counter is the one incremented.
        /// </summary>
        public static void LogFinishAd(AdPlace place)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.AdCountStart.ToString(), PrefsStorage.Instance.AdCountStartedWatching},
                {AnalyticDataNames.AdCountViewed.ToString(), ++PrefsStorage.Instance.AdCountViewed},
                {AnalyticDataNames.AdPlace.ToString(), place}
            };
            LogEvent(AnalyticEvents.AdCountViewed, data);
        }

        public static void LogError(string message, string additionalData = null)
        {
            var data = new Dictionary<string, object>
            {
                {AnalyticDataNames.ErrorMessage.ToString(), message}
            };
            // AdditionalData is included only when the caller provides it.
            if (additionalData != null)
            {
                data.Add(AnalyticDataNames.AdditionalData.ToString(), additionalData);
            }
            LogEvent(AnalyticEvents.Error, data);
        }

        /// <summary>
        /// These loading-step events use fixed string names with no parameters.
        /// </summary>
        public static void LogStartQueue()
        {
            LogEvent("Loading_StartQueue");
        }

        public static void LogErrorQueue()
        {
            LogEvent("Loading_ErrorQueue");
        }

        public static void LogCancelQueue()
        {
            LogEvent("Loading_CancelQueue");
        }

        public static void LogStartLoading()
        {
            LogEvent("Loading_StartLoading");
        }

        public static void LogPosition()
        {
            LogEvent("Loading_Position");
        }

        public static void LogEnterMatch()
        {
            LogEvent("Loading_EnterMatch");
        }

        /// <summary>
        /// The caller's dictionary is sent as it is, with no keys added.
        /// </summary>
        public static void LogRawPurchase(Dictionary<string, object> rawParams)
        {
            LogEvent("Purchase_Raw", rawParams);
        }

        /// <summary>
        /// The enum member's name is used as the event name.
        /// </summary>
        private static void LogEvent(AnalyticEvents eventItem, Dictionary<string, object> data = null)
        {
            LogEvent(eventItem.ToString(), data);
        }

        private static void LogCurrency(AnalyticDataNames currencyName, long delta, AnalyticEvents customEvent,
            Dictionary<string, object> data = null)
        {
            // A null data gets a fresh dictionary. A caller's dictionary is changed in place.
            data = data ?? new Dictionary<string, object>(1);
            // If the key is already there, the caller's value is kept and delta is dropped.
            if (!data.ContainsKey(currencyName.ToString()))
            {
                data.Add(currencyName.ToString(), delta);
            }

            LogEvent(customEvent, data);
        }

        private static void LogEvent(string eventName, Dictionary<string, object> data = null)
        {
            try
            {
                // Events are dropped without notice in the editor or before FB is initialized.
                if (FB.IsInitialized && !RichUnity.IsAnyEditor())
                {
                    FB.LogAppEvent(eventName, parameters: data);
                }
            }
            catch (Exception e)
            {
                // Exceptions are written as warnings and never reach the caller, so logging cannot
                // interrupt gameplay code.
                WxLogger.Warn(e);
            }
        }

        /// <summary>
        /// Tutorial show and close both go through LogSingleEvent, so their single-event names are
        /// sent only once.
        /// </summary>
        public static void LogShowTutorial() 
        {
            LogSingleEvent(SingleAnalyticEvents.ShowTutorial);
        }

        public static void LogCloseTutorial() 
        {
            LogSingleEvent(SingleAnalyticEvents.CloseTutorial);
        }
    }
}
