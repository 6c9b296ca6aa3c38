/*
 * Runs the matchmaking wait screen, which has a tip panel that cycles on tap, an approximate wait
 * text with a running timer, and a cancel button. Awake builds the hint strings and subscribes to
 * cancel clicks and to search state changes. Start sets the labels and the first tip. Another
 * class calls ShowApproximate once the estimate is known. That call starts the timer and a delay
 * that keeps the cancel button hidden. The button's visibility is recomputed from that delay, the
 * search state and the match mode, and the tip index lives in PrefsStorage, so tips carry on where
 * they stopped last time.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting
{
    public class FindGameViewBehaviour : MonoBehaviour
    {
        [SerializeField] private Text titleText;

        [SerializeField] private Text approximateText;

        [SerializeField] private TimerBehaviour timerBehaviour;

        [SerializeField] private Button cancelButton;
        
        [SerializeField] private Text buttonText;

        [Header("Tips Layout")]
        [SerializeField] private Button tippsPanelButton;
        [SerializeField] private Image tippsImage;
        [SerializeField] private Text tippsText;
        [SerializeField] private Text nextText;
        /// <summary>
        /// Sprites are picked by the same index as hints, and this array's length decides when the
        /// tip index wraps back to zero.
        /// </summary>
        [SerializeField] private Sprite[] tippsSprite;
        
        /// <summary>
        /// Filled in Awake in display order, and each entry pairs with the tippsSprite entry at the
        /// same index.
        /// </summary>
        private List<string> hints;
        /// <summary>
        /// The countdown subscription from ShowApproximate, disposed by HideApproximate or when a
        /// new countdown replaces it.
        /// </summary>
        private IDisposable timer;
        private Animator animator;
        /// <summary>
        /// While this delay subscription is non-null the cancel button stays hidden, and its
        /// callback sets it back to null.
        /// </summary>
        private IDisposable vieibleCancelButtonTimer;

        private void Awake()
        {
            hints = new List<string>()
            {
                "Craft powerful weapons from spare parts and basic guns"._(),
                "You can select which weapons you can craft by accessing “collection” menu"._(),
                "Any crafted weapon have better damage than basic guns (grey)"._(),
                "There are 6 types of range weapons in the Last Stand, each with their own advantages and disadvantages"._(),
                "You can upgrade your crafting blueprints via collection menu. The higher the weapon level, the higher its efficiency"._(),
                "Ammo boxes contain ammo for every type of weapon you have in your inventory"._(),
                "Use shotguns to close the distance and deliver a final blow. One well-placed shot is all you need to take down the enemy"._(),
                "Sniper rifles excel at long range. They provide good accuracy and massive damage"._(),
                "Assault rifles are precise and deadly at mid-to-long ranges. They are designed to neutralize target before it can come close to shooter"._(),
                "Pistols provide high reliable damage and doesn’t hinder combat movement speed. It is an ultimate weapon for a skilled player"._(),
                "SMGs are best when used in close quarters and mid-range with their steady stream of bullets pinning down the enemy"._(),
                "Machine Guns are heavy but deadly. They are ambush and defensive weapons capable of dealing extreme damage to any unlucky to come close"._(),
                "Weapons are most accurate when enemy and targeting line are aligned"._(),
                "Most weapons lose accuracy when fired for too long. Machine Guns, on the other hand, GAIN precision while firing on enemy"._(),
                "Bushes provide invisibility as long as you remain within their borders. Other players still can hear you moving"._(),
                "Bushes, fences and buildings provide cover for ambushes"._(),
            };
            
            // Repeated taps are filtered inside CancelSearchMatch through the button's
            // interactable flag.
            cancelButton.OnClickAsObservable().Subscribe(_ => CancelSearchMatch()).AddTo(this);
            
            var searchingState = SearchMatchManager.Instance;

            // The handler touches a GameObject, and the Unity API is main-thread only, so changes
            // are marshalled there first.
            searchingState.SearchingStateObservable.ObserveOnMainThread().Subscribe(_ =>
            {
                UpdateVisibleCancelButtonIfPossible();
            }).AddTo(this);
        }

        // ReSharper disable once UnusedMember.Local
        private void Start()
        {
            var searchingState = SearchMatchManager.Instance;
            // No wait delay exists yet at this point, so the first visibility depends only on the
            // search being in WaitMatch.
            cancelButton.gameObject.SetActive(searchingState.SearchingState == SearchMatchManager.SearchState.WaitMatch);
            
            // The "Slide" bool on this Animator drives the tip transition used below.
            animator = GetComponent<Animator>();
            
            titleText.text = "Find game"._().ToUpper();
            nextText.text = "Tap to next tip"._().ToUpper();
            buttonText.text = "Cancel"._().ToUpper();

            GetNextTipp();
            
            // A tap sets Slide, then after 0.25 s swaps in the next tip and clears Slide, so the
            // content changes partway through the animation.
            tippsPanelButton.onClick.AsObservable().Subscribe(x =>
            {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                    animator.SetBool("Slide", true);
                    Observable.Timer(TimeSpan.FromSeconds(0.25)).Subscribe(y =>
                    {
                        GetNextTipp();
                        animator.SetBool("Slide", false);
                    });
                    
            });
            
        }

        /// <summary>
        /// Takes the stored index plus one, clamps negatives to zero and wraps past the end; e.g.
        /// with 16 sprites a stored 15 gives 16, which wraps to 0, and a stored -5 gives -4,
        /// clamped to 0.
        /// </summary>
        private void GetNextTipp()
        {
            // With no sprites the panel is left as it is and the stored index is not touched.
            if (tippsSprite.Length == 0)
                return;
            
            int nextTipp = Math.Max(PrefsStorage.Instance.LastHintIndex + 1, 0);
            
            nextTipp = tippsSprite.Length <= nextTipp ? 0 : nextTipp;
            
            tippsImage.sprite = tippsSprite[nextTipp];
            tippsText.text = hints[nextTipp];
            
            // Stored so that the next screen opening shows the tip after this one.
            PrefsStorage.Instance.LastHintIndex = nextTipp;

        }

        /// <summary>
        /// Also passed as the completion callback of the countdown, so the subscription ends itself
        /// when the timer finishes.
        /// </summary>
        public void HideApproximate()
        {
            timer.DisposeSafe();
        }
        
        /// <summary>
        /// Writes the estimate text from searchTime, restarts the countdown with maxTimer and
        /// formatTime, and hides the cancel button for searchTime milliseconds.
        /// </summary>
        public void ShowApproximate(long searchTime, long maxTimer, Func<long, string> formatTime)
        {
            string text = $"{"Approximate wait time"._().ToUpper()}: {Strings.GetEstimateTime(searchTime)}";
            approximateText.text = text;

            // Dropping the old countdown first means repeated calls never leave two timers
            // running.
            timer.DisposeSafe();
            // Values are ignored here, errors are logged, and completion runs HideApproximate.
            timer = timerBehaviour.StartTimer(maxTimer, formatTime)
                .Subscribe(
                    _ => { },
                    WxLogger.Err,
                    HideApproximate);

            SetTimerForWaiting(searchTime);
        }

        private void SetTimerForWaiting(long timeInMiliseconds)
        {
            // A new call restarts the hiding delay instead of stacking a second one.
            vieibleCancelButtonTimer.DisposeSafe();
            vieibleCancelButtonTimer = Observable.Timer(TimeSpan.FromMilliseconds(timeInMiliseconds))
                .SubscribeOnMainThread()
                .Subscribe(_ =>
                {
                    // Clearing the field before the update is what lets
                    // UpdateVisibleCancelButtonIfPossible see that the delay is over.
                    vieibleCancelButtonTimer.DisposeSafe();
                    vieibleCancelButtonTimer = null;
                    UpdateVisibleCancelButtonIfPossible();
                }, WxLogger.Err)
                .AddTo(this);
        }
        
        /// <summary>
        /// The button shows only when no delay is pending, the state is WaitMatch and the mode is
        /// not Duo; e.g. a Solo search stays hidden until searchTime ms pass, then shows, and a Duo
        /// search never shows it.
        /// </summary>
        private void UpdateVisibleCancelButtonIfPossible()
        {
            var item = SearchMatchManager.Instance;
            cancelButton.gameObject.SetActive(vieibleCancelButtonTimer == null && item.SearchingState == SearchMatchManager.SearchState.WaitMatch && item.FindingMatchMode != MatchMode.Duo);
        }

        private void CancelSearchMatch()
        {
            var searchingState = SearchMatchManager.Instance;
            // A cancel request already in flight keeps the button non-interactable, so a second
            // tap does nothing.
            if (!cancelButton.interactable) return;
            cancelButton.interactable = false;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            // Interactivity comes back when the cancel request emits or completes.
            searchingState.CancelSearchGame().Subscribe(_ =>
                {
                    cancelButton.interactable = true;
                }, WxLogger.Err,
                () =>
                {
                    cancelButton.interactable = true;
                });
        }
    }
}
