/*
 * Wraps a player's card record, an item id and a count, and derives its level-up state from the
 * shared MetaSettings.Settings tables. Item is found by id in the settings items and cached.
 * Token, the rarity token listing that item, is cached the same way, and its rarity selects the
 * pattern whose CardsSteps and SoftSteps give per-level costs. IsNew raises UpdatedNewStatus only
 * on a real change, and CheckIsNew sets it by comparing with an earlier array of blueprints.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class BlueprintDef: IJsonSerializable
    {
        [JsonProperty("id")]
        private string ItemId { get; set; }

        [JsonIgnore]
        private TokenModelDef token;
        [JsonIgnore]
        private ItemDef item;

        public event Action UpdatedNewStatus;


        /// <summary>
        /// Looks for the item one level higher in the same RootId chain, so at the top level it
        /// returns null.
        /// </summary>
        private static ItemDef GetNextItem(ItemDef item)
        {
            return MetaSettings.Settings.Items.FirstOrDefault(x =>
                x.Level == item.Level + 1 &&
                object.Equals(x.RootId, item.RootId)
            );
        }

        public ItemDef GetNextItem()
        {
            return item != null ? GetNextItem(item) : null;
        }



        /// <summary>
        /// Returns null when no weapon detail has this id.
        /// </summary>
        private static WeaponDetailDef GetDetailForItemId(string itemId)
        {
            return MetaSettings.Settings.WeaponDetails.FirstOrDefault(x => object.Equals(x.Id, itemId));
        }

        private BlueprintDef() { }

        [JsonProperty("count")]
        public long Count { get; private set; }

        [JsonIgnore]
        public bool IsUsing;

        [JsonIgnore]
        public bool IsNew
        {
            get => IsNewCard;
            set
            {
                // The early return keeps UpdatedNewStatus from firing when the value is assigned
                // unchanged.
                if (IsNewCard == value){return;}

                IsNewCard = value;

                UpdatedNewStatus?.Invoke();
            }
        }
        /// <summary>
        /// Backing flag for IsNew; writing it directly changes the flag without raising
        /// UpdatedNewStatus.
        /// </summary>
        [JsonIgnore]
        public bool IsNewCard;

        [JsonIgnore]
        public ItemDef Item
        {
            get
            {
                // The result is cached once found and items with a null Id are skipped; a miss
                // leaves item null, so the search and the error log repeat on every access.
                item ??= MetaSettings.Settings.Items.FirstOrDefault(x => x.Id != null && object.Equals(x.Id, ItemId));

                if (item == null)
                {
                    WxLogger.Err($"Do not found  id '{ItemId}'");
                }

                return item;
            }
        }

        /// <summary>
        /// Needs Item to resolve first, because Item.Id is read; the token is cached once GetToken
        /// finds one.
        /// </summary>
        [JsonIgnore]
        public TokenModelDef Token => token ??= MetaSettings.Settings.RarityTokens.GetToken(Item.Id);

#region CALCULATION

        [JsonIgnore] public int Level => Item.Level;

        [JsonIgnore] public int CountCardForNextLevel
        {
            get
            {
                var nextLevelNumber = Level + 1;
                // A level missing from CardsSteps leaves countCardNext at 0, which CanUpdate treats
                // as no next level.
                MetaSettings.Settings.RarityPatterns
                    .GetRarityPatern(Token.Rarity)
                    .CardsSteps.TryGetValue(nextLevelNumber, out var countCardNext);

                return countCardNext;
            }
        }


        /// <summary>
        /// Requires a next level, meaning a cost above 0, and enough held cards: a cost of 10
        /// passes with Count 10 and fails with Count 9.
        /// </summary>
        [JsonIgnore] public bool CanUpdate => CountCardForNextLevel > 0 && CountCardForNextLevel <= Count;



        [JsonIgnore] public int CountSoftForNextLevel
        {
            get
            {
                var nextLevelNumber = Level + 1;
                // As with cards, a level missing from SoftSteps yields 0.
                MetaSettings.Settings.RarityPatterns
                    .GetRarityPatern(Token.Rarity)
                    .SoftSteps.TryGetValue(nextLevelNumber, out var count);

                return count;
            }

        }



        /// <summary>
        /// Highest level whose card cost is non-zero; Max throws when no such step exists.
        /// </summary>
        [JsonIgnore] public int MaxLevel => MetaSettings.Settings.RarityPatterns
            .GetRarityPatern(Token.Rarity)
            .CardsSteps.Where(x => x.Value != 0)
            .Max(x => x.Key);


        [JsonIgnore] public WeaponDetailDef CurrentDetail => GetDetailForItemId(Item.Id);

        /// <summary>
        /// Uses the next level's item, or the current item when there is no next level; a missing
        /// Item passes a null id.
        /// </summary>
        [JsonIgnore] public WeaponDetailDef UpdatedDetail => GetDetailForItemId((Item != null ? GetNextItem(Item) ?? Item : null)?.Id);

#endregion

        /// <summary>
        /// The state GetUnAvalibleCard produces when its id resolves to a level-1 item.
        /// </summary>
        public bool IsUnavailable => Count == 0 && Level == 1;

        public int LevelAvailable => Token.PlayerAvailable;

        public long AllCardCount
        {
            get
            {
                // Cards already spent reaching the current level plus those held. Steps {2:10,
                // 3:20} at Level 3 with Count 5 gives 10 + 20 + 5 = 35.
                long all = MetaSettings.Settings.RarityPatterns
                    .GetRarityPatern(Token.Rarity)
                    .CardsSteps
                    .Where(x => x.Key <= Level)
                    .Sum(x => x.Value);

                all += Count;

                return all;
            }
        }

        /// <summary>
        /// Count is 0, but Level still comes from the item looked up by this id.
        /// </summary>
        public static BlueprintDef GetUnAvalibleCard(string rootIdBlueprin)
        {
            return new BlueprintDef()
            {
                ItemId = rootIdBlueprin,
                Count = 0
            };
        }

        /// <summary>
        /// Matches the earlier card by Token reference. No match makes it new. Otherwise it keeps
        /// the earlier IsNew, or becomes new when it could not upgrade before but can now.
        /// </summary>
        public void CheckIsNew(BlueprintDef[] oldItems)
        {
            var cachedItem = oldItems.FirstOrDefault(x => x.Token == Token);
            IsNew = cachedItem == null;
            if (IsNew) return;

            if (cachedItem != null)
            {
                IsNew = cachedItem.IsNew;
                if (IsNew == false)
                {
                    IsNew = cachedItem.CanUpdate == false && CanUpdate;
                }
            }
        }

        private void DebugCheckCardsLevel()
        {
            // Flags a card that is available although its required level is above the player's
            // current PowerLevel.
            if ((IsUnavailable == false) && (LevelAvailable > MetaManager.Instance.MetaData.PowerLevel))
            {
                WxLogger.Err($"Blueprint {ItemId} must be unavalible levelAvalible {LevelAvailable} Current Level {MetaManager.Instance.MetaData.PowerLevel}");
            }
        }

    }
}
