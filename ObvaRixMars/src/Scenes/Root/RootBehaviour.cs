/*
 * Runs the loading scene's startup. It checks the app version with the server, then authorizes,
 * loads settings, meta data and skins, starts the shop, and finally navigates to the menu scene.
 * Awake stores the instance and the progress animator in static fields, so Awake must run before
 * Init or ReInit. Each of the five steps is registered as one progress part and is completed when
 * the next step subscribes. Any failure restarts the whole chain, up to three attempts, after
 * which an error popup offers another attempt.
 */
using System;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Util;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using static ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Root
{
    public class InvalidVersionException : Exception
    {
    }

    public class RootBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Attempts 0, 1 and 2 run the chain; a failure on attempt 2 calls Init(3), which shows the
        /// error popup instead.
        /// </summary>
        private const int RetryAttempts = 3;
        /// <summary>
        /// Static, so it outlives any one instance; only a pass through NavigateToMenuIfNeeded that
        /// sees it true loads the menu, and ReInit sets it again.
        /// </summary>
        private static bool firstInitialization = true;
        private static RootBehaviour instance;
        private static SliderShowProgresBehaviour animator;
        /// <summary>
        /// Cached navigation observable that Init reuses across attempts; a completed menu load
        /// sets it back to null.
        /// </summary>
        private static IObservable<AsyncOperation> navigateChain;
        /// <summary>
        /// The running startup subscription; it is disposed at the start of each Init so that two
        /// attempts never run at once.
        /// </summary>
        private static IDisposable initializeObservable;
        [UsedImplicitly]
        private void Awake()
        {
            instance = this;
            Servers.Instance.Initialize();
            AnalyticsWrapper.Initialize();
            animator = GetComponent<SliderShowProgresBehaviour>();
            // NavigationManager reports scene-loading progress through the same animator that the
            // startup steps use.
            NavigationManager.Instance.ProgressShower = animator;
        }
        [UsedImplicitly]
        private void Start()
        {
            RichUnity.UnlockFps(false);
            if (RichScreen.IsScaleResolution)
            {
                RichScreen.Instance.Scale(0);
            }

            SoundsManagerBehaviour.PlaySound(WxScene.Root, Sound.LoadingBackground, true, false, 0);
            Init();
            AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenLoadingScene);
        }
        [UsedImplicitly]
        private void OnEnable()
        {
            SoundsManagerBehaviour.PlaySound(WxScene.Root, Sound.LoadingBackground, true, false, 0f);
        }
        public static void ReInit()
        {
            firstInitialization = true;
            Init();
        }
        /// <summary>
        /// Each call resets the progress bar, rebuilds the five parts and subscribes a fresh chain.
        /// Errors land in the Subscribe error handler, which calls Init again with the next attempt
        /// number.
        /// </summary>
        private static void Init(int attempt = 0, Exception lastError = null)
        {
            RichRx.DisposeSafe(initializeObservable);
            initializeObservable = null;
            if (attempt < RetryAttempts)
            {
                Exception exception = null;
                animator.ResetAll();
                animator.AddPart(1, "CheckVersion");
                animator.AddPart(1, "Authorization");
                animator.AddPart(1, "LoadSettings");
                animator.AddPart(1, "InitDataAsync");
                animator.AddPart(1, "LoadSkins");
                // Fetched before the chain is built, so every attempt reuses the same navigation
                // observable while it stays cached.
                var currentChain = NavigateToMenuIfNeeded(false);
                // Each step runs only if the previous result is usable: CanWorkWithVersion must
                // give true, and later steps need a non-null value. Navigation to the menu comes
                // last, after the shop is initialized.
                initializeObservable = CanWorkWithVersion()
                    .ContinueWith(x => ContinueWithoutException(() => x && exception == null, AuthorizationManager.Instance.Authorize()))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, MetaSettings.InitDataAsync(x)))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, MetaManager.Instance.InitDataAsync(x)))
                    .ContinueWith(x => ContinueWithoutException(() => x != null && exception == null, SkinsManager.Instance.Initialize()))
                    .DoOnCompleted(() => CompletedWithoutException(() => exception == null, () => ShopManager.Instance.Init()))
                    .ContinueWith(x => ContinueWithoutException(() => exception == null, currentChain))
                    .Subscribe(WxLogger.Info, ex =>
                    {
                        exception = ex;
                        WxLogger.Err(ex);
                        // attempt is incremented in place, so the next call receives the next
                        // number, with this failure passed as lastError.
                        Init(++attempt, exception);
                    });
            }
            else if (attempt >= RetryAttempts)
            {
                // The popup's action calls Init with attempt minus one. From 3 that gives 2, so
                // the retry runs a single attempt, and a failure brings the popup back.
                RootErrorPopupPresenter.CustomizePopupForException(lastError, () => Init(--attempt));
            }
        }
        private static IObservable<T> ContinueWithoutException<T>(Func<bool> condition, IObservable<T> observable)
        {
            // When the condition fails, the chain is ended with an error so that Subscribe's error
            // handler runs the next attempt; when it holds, the step before has finished, and its
            // part of the progress completes as the next step starts.
            return (condition != null && condition()) ? observable.DoOnSubscribe(animator.CompleteCurrentStep) : Observable.Throw<T>(null);
        }
        /// <summary>
        /// Runs the action only if the condition holds; it is used for the shop initialization,
        /// which produces no observable.
        /// </summary>
        private static void CompletedWithoutException(Func<bool> condition, Action observable)
        {
            if (condition != null && condition())
            {
                observable?.Invoke();
            }
        }

        /// <summary>
        /// Builds the chain once and caches it. On the first initialization it loads the menu scene
        /// with the shared animator; otherwise it is a single null AsyncOperation. When the menu
        /// load completes, it subscribes to scene-start events and clears the cache, so a later
        /// call builds a new chain.
        /// </summary>
        private static IObservable<AsyncOperation> NavigateToMenuIfNeeded(bool resetProgress)
        {
            if (navigateChain == null)
            {
                IObservable<AsyncOperation> current = Observable.Return<AsyncOperation>(null);
                if (firstInitialization)
                {
                    firstInitialization = false;
                    current = NavigationManager.Instance.LoadSceneObservable(WxScene.Menu, animator, resetProgress: resetProgress)
                        .DoOnCompleted(() => instance.SubscribeSartLoadingScene()).DoOnCompleted(() => navigateChain = null);
                }

                navigateChain = current;
            }

            return navigateChain;
        }

        /// <summary>
        /// Listens to NavigationManager.StartedLoadingScene for as long as this component lives;
        /// AddTo disposes the subscription when its GameObject is destroyed.
        /// </summary>
        private void SubscribeSartLoadingScene()
        {
            Observable.FromEvent<WxScene>(x => NavigationManager.Instance.StartedLoadingScene += x, x => NavigationManager.Instance.StartedLoadingScene -= x)
                .FireAndForget()
                .AddTo(this);
        }

        private static IObservable<bool> CanWorkWithVersion()
        {
            string version = Application.version;

            // Keeps only the text before the first space-separator character, so "1.4.2 beta"
            // becomes "1.4.2".
            version = new string(version.TakeWhile(x => char.GetUnicodeCategory(x) != System.Globalization.UnicodeCategory.SpaceSeparator).ToArray());
            return Executor.Execute(new GetVersionRequest(version))
                .Select(wrapper =>
                {
                    // An empty response gives false, which fails the next step's condition and so
                    // triggers another attempt.
                    if (wrapper.IsEmpty())
                    {
                        return false;
                    }

                    var result = Encoding.UTF8.GetString(wrapper.Bytes);
                    // A response of "False" throws InvalidVersionException into the error handler.
                    // Text that is not a boolean leaves value false, which also ends the chain,
                    // but without throwing here.
                    if (bool.TryParse(result, out var value))
                    {
                        if (!value)
                        {
                            throw new InvalidVersionException();
                        }
                    }

                    return value;
                });
        }
    }
}
