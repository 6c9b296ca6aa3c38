/*
 * Loads the Solo and Duo match settings in parallel, caches them as LastValue and broadcasts them
 * through a static subject. After each successful load it schedules the next one 180 seconds
 * later. An error logs and starts a new load at once, and so does resuming the app. GetSettings
 * serves the cache, or the broadcast if nothing has arrived yet.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting
{
    public class MatchSettingsManagerBehaviour : MonoBehaviour
    {
        private const int LoopTime = 180;
        public static MatchSettingsManagerBehaviour Instance { get; private set; }
        /// <summary>
        /// Static, so listeners can subscribe before any instance exists; it never completes, so a
        /// subscriber from GetSettings before the first load gets every later update.
        /// </summary>
        private static readonly Subject<AllMatchSettings> SettingsUpdatedSubject = new Subject<AllMatchSettings>();
        public static IObservable<AllMatchSettings> SettingsObservable => SettingsUpdatedSubject;

        public AllMatchSettings LastValue { get; private set; }

        private IDisposable running;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            UpdateSettings();
        }

        /// <summary>
        /// Only resuming triggers a refresh, and pausing does nothing.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                UpdateSettings();
            }
        }

        private void OnDisable()
        {
            running.DisposeSafe();
        }

        public IObservable<AllMatchSettings> GetSettings()
        {
            return LastValue == null
                ? SettingsUpdatedSubject
                : Observable.Return(LastValue);
        }

        private void UpdateSettings()
        {
            // Disposing first cancels a pending delay or an in-flight load, so only one chain
            // runs.
            running.DisposeSafe();
            running = Observable
                .WhenAll(
                    Executor.Execute<MatchSettingsDef>(new GetMatchSettings(MatchMode.Solo)),
                    Executor.Execute<MatchSettingsDef>(new GetMatchSettings(MatchMode.Duo)))
                .Subscribe(
                    x =>
                    {
                        // WhenAll keeps argument order, so x[0] is the Solo result and x[1] the
                        // Duo result.
                        LastValue = new AllMatchSettings { Solo = x[0], Duo = x[1] };
                        SettingsUpdatedSubject.OnNext(LastValue);
                    },
                    ex =>
                    {
                        WxLogger.Err(ex);
                        UpdateSettings();
                    },
                    () =>
                    {
                        running.DisposeSafe();
                        // The refresh loop continues only from completion, 180 s after each
                        // successful load.
                        running = Observable.Timer(TimeSpan.FromSeconds(LoopTime)).Subscribe(_ => UpdateSettings());
                    });
        }
    }
}
