/*
 * End-of-match results screen. Start localizes the fixed labels and wires the restart, exit and
 * details buttons. Render is then called with the match results. It picks the win or lose layout,
 * counts up kills, exp, soft, rating and honor, and shows one featured actor with an item: on a
 * win, the player and their active weapon; on a loss, the killer and the killing item. Finishing
 * an ad posts a reward request, and a reply counts exp and soft up again to include the extra
 * reward.
 */
using System;
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Utils;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Rank;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class ResultsLayoutBehaviour : MonoBehaviour
    {
        private const string LoseBottomColor = "#9C2020";
        private const string LoseTextColor = "#FF5959";
        
        [SerializeField] private Text ratingText;
        /// <summary>
        /// RenderHonor lights these icons in array order, one per honor point.
        /// </summary>
        [SerializeField] private GameObject[] honorItems;
        
        [SerializeField] private GameObject layout;
        [SerializeField] private GameObject winLayout;
        [SerializeField] private GameObject loseLayout;
        [SerializeField] private Text placeText;
        [SerializeField] private Text killsText;
        [SerializeField] private Text expText;
        [SerializeField] private Text softText;
        
        [SerializeField] private Button exitButton;

        [Header("Localization")] 
        [SerializeField] private Text winTitleText;
        [SerializeField] private Text winNotifyText;
        [SerializeField] private Text loseTitleText;
        [SerializeField] private Text loseNotifyText;
        [SerializeField] private Text killsNameText;
        [SerializeField] private Text placeNameText;
        [SerializeField] private Text killedText;
        [SerializeField] private Text tryAgainText;

        [Header("Details")]
        [SerializeField] private GameObject detailsLayout;
        [SerializeField] private Text detailsText;
        [SerializeField] private Button detailsButton; 
        [SerializeField] private Button detailsCloseButton; 
        
        [Header("Actor Info")]
        [SerializeField] private GameObject killerLayout;
        [SerializeField] private GameObject itemObject;
        [SerializeField] private GameObject itemLevelObject;
        [SerializeField] private Text actorNameText;
        [SerializeField] private Text actorLevelText;
        [SerializeField] private Text actorWeaponText;
        [SerializeField] private Text itemLevelText;
        [SerializeField] private Text actorRatingText;
        
        [SerializeField] private Image rarityImage;
        [SerializeField] private Image itemImage;
        [SerializeField] private Image actorFlagImage;
        
        [SerializeField] private Text healthText;
        [SerializeField] private Util.DynamicSlider healthSlider;
        [SerializeField] private Text armorText;
        [SerializeField] private Util.DynamicSlider armorSlider;

        [SerializeField] private Image bottomImage;
        [SerializeField] private Image rankImage;
        [SerializeField] private Image currentRankImage;
        
        [SerializeField] private Transform handTransform;

        [SerializeField] private SingleAdButtonBehaviour adButton;
        [SerializeField] private Text adPercentText;
        [SerializeField] private Text adAndText;
        
        [SerializeField] private Button restartButton;
        
        [SerializeField] private ActorSkinBehaviour skinBehaviour;
        [SerializeField] private Animator actorAnimator;
        
        private const string AnimationWeaponType = "WeaponType";
        private const string TrapSubKindKey = "trap";
        /// <summary>
        /// Filled only inside the WxDebug.Apply callback in Render. While it is null or empty, the
        /// details button does nothing.
        /// </summary>
        private string detailsJson;

        public GameObject Layout => layout;

        [UsedImplicitly] 
        private void Start()
        {
            winTitleText.text = "Victory".GetString().ToUpper();
            winNotifyText.text = "You have won the last stand".GetString().ToUpper();
                
            loseTitleText.text = "You are dead".GetString().ToUpper();
            loseNotifyText.text = "You'll do better next time".GetString().ToUpper();
            
            killsNameText.text = "Kills".GetString().ToUpper();
            placeNameText.text = "Place".GetString().ToUpper();
            
            exitButton.SetText("Exit".GetString().ToUpper());
            adAndText.text = "And".GetString().ToUpper();

            // Restart differs from Exit only by setting AutoSearchGame before returning to the
            // menu.
            restartButton.OnClickAsObservable().Subscribe(_ =>
            {
                PrefsStorage.Instance.AutoSearchGame = true;
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                NavigationManager.Instance.LoadScene(WxScene.Menu);
            });
            
            restartButton.gameObject.SetActive(true);

            exitButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                    NavigationManager.Instance.LoadScene(WxScene.Menu);
                });

            detailsButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // The raw JSON is copied to the clipboard and shown in the details panel.
                    if (!string.IsNullOrEmpty(detailsJson))
                    {
                        UniClipboard.SetText(detailsJson);
                        detailsText.text = detailsJson;
                        GameObjects.Active(detailsLayout);
                    }
                });
            
            detailsCloseButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    GameObjects.NotActive(detailsLayout);
                });
            
            // The details button is made visible only through WxDebug.Apply.
            Util.WxDebug.Apply(() => GameObjects.Active(detailsButton));
        }

        public void Render(HiveResults results)
        {
            Util.WxDebug.Apply(() =>
            {
                if (null != results.Json)
                {
                    detailsJson = results.Json;
                    Util.WxLogger.Info(results.AsJsonStringUnsafe(Newtonsoft.Json.Formatting.Indented));
                    Util.WxLogger.Info(results.Json);
                }
            });
            
            // A null Honor compares false here, so no good-game count is added.
            if (results?.Honor >= 5)
            {
                PrefsStorage.Instance.CountGoodGame = PrefsStorage.Instance.CountGoodGame + 1;
            }

            var isCoop = Engine.Models.HiveExtensions.IsCoop(SimpleStorage.Instance.Db.Hive);
            var matchMode = isCoop ? MatchMode.Duo : MatchMode.Solo;
            var settings = MatchSettingsManagerBehaviour.Instance.LastValue.GetSettings(matchMode);
            // The multiplier is turned into a percentage bonus: a coefficient of 1.25 gives 25,
            // shown as "+25%".
            var coefficient =  ((settings.Coefficient - 1) * 100).ToInt();
            
            if (null != adPercentText)
            {
                adPercentText.text = $"+{coefficient}%";
            }
            
            // Each completion reported by the ad button calls ShowedAd with these same results.
            adButton.InitAdButton().Subscribe(_ => ShowedAd(results));
            
            var db = SimpleStorage.Instance.Db;
            // Only first place counts as a win.
            var isWin = results != null && results.Place == 1;
            
            var world = WorldProvider.Instance;
            var itemStorage = MenuItemStorageBehaviour.Instance;
            
            SoundsManagerBehaviour.PlaySound(WxScene.Hive, isWin ? Sound.WinSound : Sound.LoseSound);
            
            winLayout.SetActive(isWin);
            loseLayout.SetActive(!isWin);
            
            GameObjects.NotActive(itemObject);

            // The texts are zeroed first, so the counters started next visibly count up from 0.
            killsText.text = expText.text = softText.text = ratingText.text = "0";

            // Recounting takes the target first and the start second, and f formats each shown
            // value with a leading plus.
            StartCoroutine(expText.Recounting(results.Exp, 0, f: (x) => $"+{x.GetFormatedNumber()}"));
            StartCoroutine(softText.Recounting(results.Soft, 0, f: (x) => $"+{x.GetFormatedNumber()}"));
            // Honor icons start lighting after a 1.5 s delay.
            StartCoroutine(RenderHonor(honorItems, results.Honor, 1.5f));
            
            // Identity of the featured actor: the player on a win, the killer on a loss.
            byte actorId = isWin ? results.Identity : results.Killer;
            
            var hiveActor = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == actorId);
            var worldActor = world.FindActor(actorId);
            
            killedText.text = isWin ? "You".GetString().ToUpper() : "Killed by".GetString().ToUpper();
            killedText.color = isWin ? Color.white : LoseTextColor.TryParseColor();
            bottomImage.color = isWin ? Color.black : LoseBottomColor.TryParseColor();
            
            tryAgainText.text = "Try again".GetString().ToUpper();
            
            if (!isWin)
            {
                // A killer id of 0 or an empty ItemId hides the killer panel. Otherwise the item
                // is rendered even when the actor is missing from the hive or the world.
                if (results.Killer != 0 && !string.IsNullOrEmpty(results.ItemId))
                {
                    if (null != hiveActor && null != worldActor)
                    {
                        InitRenderActor(itemStorage, hiveActor);
                        RenderHealthBanner(worldActor.Health, worldActor.Armor);
                        ApplyOutfit(hiveActor);
                    }

                    RenderKillerItem(results.ItemId);
                }
                else
                {
                    killerLayout.SetActive(false);
                }
            }
            else
            {
                if (null != hiveActor && null != worldActor)
                {
                    InitRenderActor(itemStorage, hiveActor);
                    RenderHealthBanner(worldActor.Health, worldActor.Armor);
                    ApplyOutfit(hiveActor);
                    
                    // The win screen shows the player's active weapon only when one is equipped.
                    if (null != worldActor.ActiveWeapon)
                    {
                        var itemId = worldActor.ActiveWeapon.Id;
                        RenderKillerItem(itemId);
                    }
                }
            }

            // The player's own hive entry feeds the rating label, which shows 0 if the entry is
            // missing.
            var actor = db.Hive.Actors.FirstOrDefault(item => item.Identity == results.Identity);
            
            killsText.text = results.Kills.ToString();
            placeText.text = results.Place + "/" + db.Hive.Actors.CountSafe();
            actorRatingText.text = "Rating".GetString().ToUpper() + ": " + (actor?.Rating ?? 0);
            
            // The delta is clamped so the new total never drops below zero. For example, with 30
            // points and a result of -50, delta is max(0, -20) - 30 = -30.
            var delta = Math.Max(0, MetaManager.Instance.MetaData.RatingPoints + results.Rating) - MetaManager.Instance.MetaData.RatingPoints;
            StartCoroutine(ratingText.Recounting(delta, 0, f: Strings.GetFormatedTextForDeltaRating));
           
            // The rank icon is looked up from the new total rating.
            var currentRank = RankBehaviour.GetRankLevel(MetaManager.Instance.MetaData.RatingPoints + delta);
            // The player's new rank uses the clamped total, while rankImage in InitRenderActor
            // uses the featured actor's rating.
            currentRankImage.sprite = itemStorage.GetRankIcon(currentRank);

            // The average FPS is stored locally and sent with the finished-game analytics.
            PrefsStorage.Instance.LastAwerageFps = FpsBehaviour.AwerageFps;
            AnalyticsWrapper.LogFinishedGame(results, FpsBehaviour.AwerageFps);
        }

        private void ShowedAd(HiveResults results)
        {
            // The request is built from the match results. A successful reply re-runs the exp and
            // soft counters, and an error is only logged.
            var request = MatchRewardForAd.FromHiveResult(results);
            Executor.Execute<MatchRewardForAdResult>(new PostMatchResultsAdRequest(request))
                .AsProcessView(WxScene.Hive)
                .Subscribe(
                    x =>
                    {
                        UpdateSoftAndXp(x, results);
                    },
                    Util.WxLogger.Err);
        }

        private void UpdateSoftAndXp(MatchRewardForAdResult result, HiveResults hiveResults)
        {
            // Counting starts from the base reward already shown and ends at base plus the extra.
            // For example, 100 exp with 50 extra counts from 100 to 150.
            StartCoroutine(
                expText.Recounting(hiveResults.Exp + result.AdditionalReward.Xp, hiveResults.Exp,
                    f: (x) => $"+{x.GetFormatedNumber()}"));
            StartCoroutine(
                softText.Recounting(hiveResults.Soft + result.AdditionalReward.Soft, hiveResults.Soft,
                    f: (x) => $"+{x.GetFormatedNumber()}"));
        }

        /// <summary>
        /// Resets the actor's transform states and unlocks shooting. Only for the local player's
        /// actor does it also turn IsRenderFow off.
        /// </summary>
        public void ResetActorStats(GameObject actor) 
        {
            var isSelf = actor.GetComponent<ActorBehaviour>().Self;
            
            actor.GetComponent<ActorTransformBehaviour>().ResetStates();
            actor.GetComponent<ActorUiBehaviour>().LockShooting(false);
            
            if (isSelf)
            {
                actor.GetComponent<ActorWeaponBehaviour>().IsRenderFow = false;
            }
        }
        
        private void InitRenderActor(MenuItemStorageBehaviour itemStorage, Engine.Models.HiveActor hiveActor)
        {
            // The rank here comes from the featured actor's own rating, not the player's.
            var rankLevel = RankBehaviour.GetRankLevel(hiveActor.Rating);
            
            actorNameText.text = hiveActor.DisplayName;
            actorLevelText.text = "Level".GetString().ToUpper() + " " + hiveActor.Level;
            actorFlagImage.sprite = itemStorage.GetFlagIcon(hiveActor.CountryCode);

            rankImage.sprite = itemStorage.GetRankIcon(rankLevel);
        }

        private void RenderHealthBanner(int health, int armor)
        {
            healthText.text = health.ToString();
            // Zero or negative armor leaves the label blank, but the slider still receives the
            // value.
            armorText.text = armor <= 0 ? "" : armor.ToString();
            
            healthSlider.SetSliderValue(health);
            armorSlider.SetSliderValue(armor);

            // The armor slider is placed relative to the health slider, offset by the width of the
            // health text.
            armorSlider.SetSliderPivot(healthSlider.GetComponent<RectTransform>(), healthSlider.TextTransform.sizeDelta.x);
        }
        
        private void ApplyOutfit(Engine.Models.HiveActor actor)
        {
            skinBehaviour.Apply(ActorSkin.From(actor));
        }
        
        private IEnumerator RenderHonor(GameObject[] layouts, int points, float delay)
        {
            // The delay always runs first. Point counts outside 0–5 then show nothing.
            yield return new WaitForSeconds(delay);
            
            if (points < 0 || points > 5)
            {
                yield break;
            }
            
            // Each of the first `points` icons turns white and gets the IsScale trigger, 0.25 s
            // apart. With 3 points, the third lights 0.5 s after the first.
            var enabled = layouts.Take(points).ToArray();
            var count = 0;

            while (count < points)
            {
                enabled[count].GetComponent<Image>().color = Color.white;
                enabled[count].GetComponent<Animator>().SetTrigger("IsScale");
                count++;
                yield return new WaitForSeconds(0.25f);
            }
        }
        
        private void RenderKillerItem(string itemId)
        {
            var itemDef = SimpleStorage.Instance.Db.FindItemDef(itemId);
            
            // The weapon type is reset to 0 first, so an unknown item leaves the animator at 0.
            actorAnimator.SetInteger(AnimationWeaponType, 0);
            
            if (null != itemDef)
            {
                var animationKeyId = itemDef.AnimationKey;

                // Trap items put no prefab in the hand. Other items are spawned under
                // handTransform with their root collider turned off.
                if (itemDef.Subkind != TrapSubKindKey)
                {
                    var equippedItem = ItemsStorageBehaviour.Instance.PrefabByDefId(itemDef.RootId);
                    var spawned = Instantiate(equippedItem, handTransform);
                    spawned.GetComponent<Behaviours.Items.WeaponBehaviour>().SetRootColliderEnabled(false);
                }
                
                actorAnimator.SetInteger(AnimationWeaponType, animationKeyId);
                    
                GameObjects.Active(itemObject);

                var itemsStorageBehaviour = ItemsStorageBehaviour.Instance;
                // The rarity falls back to RarityToken.Frame when the item's RootId has no token.
                var rarity = Settings.Meta.MetaSettings
                                 .Settings
                                 .RarityTokens
                                 .GetToken(itemDef.RootId)?.Rarity ??
                             RarityToken.Frame;
                
                actorWeaponText.text = itemDef.RootId.GetItemName().ToUpper();
                itemLevelText.text = itemDef.Level.ToString();
                itemImage.sprite = itemsStorageBehaviour.IconByDefId(itemDef.RootId);
                rarityImage.sprite = itemsStorageBehaviour.IconByDefRarity(rarity);

                // The level badge is shown only for levels above 0, and hidden otherwise.
                if (itemDef.Level > 0)
                {
                    GameObjects.Active(itemLevelObject);

                    itemLevelText.text = itemDef.Level.ToString();
                }
                else
                {
                    GameObjects.NotActive(itemLevelObject);
                }
            }
            else
            {
                // Without an item definition, the item panel stays hidden.
                GameObjects.NotActive(itemObject);
            }
        }
    }
}
