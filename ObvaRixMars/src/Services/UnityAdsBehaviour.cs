/*
 * Instance lazily creates a GameObject that hosts the component; its Awake keeps that object
 * across scene loads and initializes Unity Ads with the platform's id. Show logs the start and
 * plays the rewarded placement. The result callback records Time.time for a finished ad, then
 * pushes the outcome to subscribers. PacingReady measures the time since that record.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Services
{
    /// <summary>
    /// Rewarded ads through Unity Ads. Lives across scenes and is made on first use. Each shown ad
    /// is logged to analytics and its end goes to ShowListener: true when it was watched to the
    /// end. PacingReady keeps Defines.PacingAdTime between watched ads.
    /// </summary>
    public class UnityAdsBehaviour : MonoBehaviour
    {
        public enum AdPlace
        {
            MultiplyBattleRevard,
            FreeChest,
            AdditionalCard,
            FortuneWheel
        }

        private const string RewardedPlacement = "rewardedVideo";

        private static UnityAdsBehaviour instance;

        private readonly Subject<bool> showSubject = new Subject<bool>();
        private float? lastWatchedTime;

        public static UnityAdsBehaviour Instance
        {
            get
            {
                // Unity's overloaded == also treats a destroyed component as null, so a new host
                // object is made in that case.
                if (instance == null)
                {
                    instance = new GameObject(nameof(UnityAdsBehaviour)).AddComponent<UnityAdsBehaviour>();
                }

                return instance;
            }
        }

        public IObservable<bool> ShowListener => showSubject;

        public bool Ready => Advertisement.IsReady(RewardedPlacement);

        /// <summary>
        /// Time.time is in seconds, so the gap is scaled by 1000 before the comparison: 30 s since
        /// the last finished ad gives 30000. Before any finished ad, only Ready counts.
        /// </summary>
        public bool PacingReady => Ready && (lastWatchedTime == null || (Time.time - lastWatchedTime.Value) * 1000 >= Defines.PacingAdTime);

        [UsedImplicitly]
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Advertisement.Initialize(RichUnity.IsApple() ? Defines.AppleAdsId : Defines.GoogleAdsId);
        }

        public void Show(AdPlace place)
        {
            AnalyticsWrapper.LogStartAd(place);
            Advertisement.Show(RewardedPlacement, new ShowOptions
            {
                resultCallback = result =>
                {
                    // A skipped or failed ad still emits false, but it leaves the pacing time and
                    // the finish log untouched.
                    var finished = result == ShowResult.Finished;
                    if (finished)
                    {
                        lastWatchedTime = Time.time;
                        AnalyticsWrapper.LogFinishAd(place);
                    }

                    showSubject.OnNext(finished);
                }
            });
        }
    }
}
