/*
 * Runs the fortune wheel popup. It shows one icon per wheel item, and a tap asks the server for a
 * result while the animation already starts; the wheel is then stopped on the won item's position.
 * When the wheel stops, the player can continue or, if fewer than three ads have been watched and
 * an ad is ready, watch an ad for another spin. Continue posts the result, fires a reward claim,
 * updates the meta data and closes the popup. The won result waits in currentResult between the
 * spin and Continue, and the State values decide which layouts are visible.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune
{
    public class WheelFortuneBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField] private Image[] itemImages;
        [SerializeField] private GameObject tapToSpinLayout;
        [SerializeField] private Text tapToSpinText;
        [SerializeField] private Button tapToSpinButton;
        [SerializeField] private GameObject youWonLayout;
        [SerializeField] private Text wonItemText;
        [SerializeField] private GameObject adButtonLayout;
        [SerializeField] private Button adButton;
        [SerializeField] private Button continueButton;
        [SerializeField] private Button centerContinueButton;
        [SerializeField] private WheelAnimatingBehaviour wheelAnimatingBehaviour;
        
        /// <summary>
        /// Kept sorted by ascending Position, so image i shows the i-th item in that order.
        /// </summary>
        private WheelItem[] lastItems;
        /// <summary>
        /// Ads watched since the wheel last closed; CloseWheel resets it to 0.
        /// </summary>
        private int watchedAd;
        /// <summary>
        /// Set only by ShowAd, so ad events from other placements pass through ShowedAd without
        /// effect.
        /// </summary>
        private bool startShowingAd;
        /// <summary>
        /// The result that has been won but not yet posted; Continue clears it before posting, so a
        /// second click during the request does nothing.
        /// </summary>
        private TwistWheelDef currentResult;

        private enum State
        {
            ReadyToSpin,
            Animating,
            HaveRevardCanWhachAd,
            HaveRevard
        }

        [UsedImplicitly]
        private void Awake()
        {
            tapToSpinButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                    Spin();
                })
                .AddTo(this);
            
            adButton.OnClickAsObservable()
                .Subscribe(_ => ShowAd())
                .AddTo(this);
            continueButton.OnClickAsObservable()
                .Subscribe(_ => Continue())
                .AddTo(this);
            centerContinueButton.OnClickAsObservable()
                .Subscribe(_ => Continue())
                .AddTo(this);
        }

        [UsedImplicitly]
        private void Start()
        {
            UnityAdsBehaviour.Instance.ShowListener
                             .Subscribe(ShowedAd)
                             .AddTo(this);
            
            tapToSpinText.text = _.GetString("Tap to Spin").ToUpper();
        }

        /// <summary>
        /// A null or empty list is ignored and keeps the previous items. On a count mismatch, the
        /// view is still reset and the unsorted list is stored, but the icons are left unchanged.
        /// </summary>
        public void SetItems(WheelItem[] items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }
            
            lastItems = items;
            
            UpdateViewsForState(State.ReadyToSpin);
            
            if (items.Length != itemImages.Length)
            {
                WxLogger.Err("WheelFortune items can't visible");
                return;
            }

            lastItems = lastItems.OrderBy(x => x.Position).ToArray();
            
            for (var i = 0; i < itemImages.Length; i++)
            {
                itemImages[i].sprite = MenuItemStorageBehaviour.Instance.GetWheelItemIcon(lastItems[i]);
            }
        }

        /// <summary>
        /// The animation starts before the server answers. On an error, the view returns to ready
        /// and the wheel stops without notifying anyone.
        /// </summary>
        private void Spin()
        {
            UpdateViewsForState(State.Animating);
            wheelAnimatingBehaviour.StartAnimating();
            
            Executor.Execute(new GetTwistWheel())
                .Subscribe(SetRevardItem, ex =>
                {
                    ex.Err();
                    UpdateViewsForState(State.ReadyToSpin);
                    wheelAnimatingBehaviour.RestetWheel();
                })
                .AddTo(this);
        }

        /// <summary>
        /// The won text is filled in now but stays hidden until FinishedAnimation shows the reward
        /// layout. Only the completion of the returned observable triggers that, and its emitted
        /// value is ignored.
        /// </summary>
        private void SetRevardItem(TwistWheelDef twistWheelResult)
        {
            currentResult = twistWheelResult;
            wonItemText.text = twistWheelResult.Item.GetWonText();
            AnalyticsWrapper.LogSpinWheelDailyReward(twistWheelResult);
            wheelAnimatingBehaviour.StopAnimationgOnIndex(twistWheelResult.Item.Position)
                                   .Subscribe(_ => { }, ex => ex.Err(), FinishedAnimation)
                                   .AddTo(this);
        }

        /// <summary>
        /// The ad check is made at the moment the wheel stops, so an ad that becomes ready later
        /// does not bring back the ad button.
        /// </summary>
        private void FinishedAnimation()
        {
            if (watchedAd < 3 && UnityAdsBehaviour.Instance.Ready)
            {
                UpdateViewsForState(State.HaveRevardCanWhachAd);
            }
            else
            {
                UpdateViewsForState(State.HaveRevard);
            }
        }
        
        private void Continue()
        {
            if (currentResult != null)
            {
                var result = currentResult;
                currentResult = null;
                // The claim request is not awaited and its errors are only logged as warnings; the
                // wheel closes and the meta data updates as soon as the post succeeds.
                Executor.Execute(new PostWheelReward(result))
                        .Subscribe(x =>
                        {
                            Executor.Execute(new GetUseRevard())
                                    .Subscribe(_ =>
                                    {
                                        
                                    }, WxLogger.Warn);
                            AnalyticsWrapper.LogGetWheelDailyReward(x);
                            CloseWheel();
                            MetaManager.Instance.MetaData.UpdateValue(x);
                        }, ex =>
                        {
                            ex.Err();
                            currentResult = result;
                            // currentResult is restored at this point, so a failed post returns
                            // to the reward view for a retry.
                            if (currentResult == null)
                            {
                                UpdateViewsForState(State.ReadyToSpin);
                                wheelAnimatingBehaviour.RestetWheel();
                            }
                            else
                            {
                                FinishedAnimation();
                            }
                        })
                        .AddTo(this);
            }
        }

        /// <summary>
        /// Resetting the counter and the view means the next opening starts fresh, with three ad
        /// spins available again.
        /// </summary>
        private void CloseWheel()
        {
            Close();
            watchedAd = 0;
            UpdateViewsForState(State.ReadyToSpin);
        }

        /// <summary>
        /// A watched ad counts toward the limit and spins again at once; the new result replaces
        /// currentResult, so the previous unposted prize is dropped. A skipped ad returns to the
        /// reward view with the ad option.
        /// </summary>
        private void ShowedAd(bool isWatchedAd)
        {
            if (startShowingAd)
            {
                if (isWatchedAd)
                {
                    watchedAd++;
                    Spin();
                }
                else
                {
                    UpdateViewsForState(State.HaveRevardCanWhachAd);
                }

                startShowingAd = false;
            }
        }

        private void ShowAd()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            
            startShowingAd = true;
            UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.FortuneWheel);
        }
        
        /// <summary>
        /// The two continue buttons are toggled only in the reward states: the side button appears
        /// with the ad option, the centred one without it.
        /// </summary>
        private void UpdateViewsForState(State state)
        {
            switch (state)
            {
                case State.ReadyToSpin:
                    tapToSpinLayout.SetActive(true);
                    youWonLayout.SetActive(false);
                    adButtonLayout.SetActive(false);
                    break;
                case State.Animating:
                    tapToSpinLayout.SetActive(false);
                    youWonLayout.SetActive(false);
                    adButtonLayout.SetActive(false);
                    break;
                case State.HaveRevardCanWhachAd:
                    centerContinueButton.gameObject.SetActive(false);
                    tapToSpinLayout.SetActive(false);
                    youWonLayout.SetActive(true);
                    adButtonLayout.SetActive(true);
                    continueButton.gameObject.SetActive(true);
                    break;
                case State.HaveRevard:
                    centerContinueButton.gameObject.SetActive(true);
                    continueButton.gameObject.SetActive(false);
                    tapToSpinLayout.SetActive(false);
                    youWonLayout.SetActive(true);
                    adButtonLayout.SetActive(false);
                    break;
                default:
                    break;
            }
        }

       
    }
}
