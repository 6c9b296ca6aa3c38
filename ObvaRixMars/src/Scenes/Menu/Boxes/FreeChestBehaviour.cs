/*
 * Shows a button for a free chest that the player can claim once ten seconds have passed since the
 * time stored in PrefsStorage.Instance.TimeLastFreeChest. CheckState sets the button, its image
 * colours and its label; while the chest is locked, it starts a one-second timer that keeps the
 * label current through ChangeTimer. A click shows an ad for the free-chest placement, and the ad
 * result comes back to AdWatched. A finished ad stores the current time as the new claim time,
 * which locks the chest again and restarts the countdown.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    [RequireComponent(typeof(Button))]
    public class FreeChestBehaviour : MonoBehaviour
    {
        [SerializeField] private Text text;
        [SerializeField] private List<Image> images;

        /// <summary>
        /// Hex colour strings are converted with TryParseColor each time CheckState runs.
        /// </summary>
        private const string AbleColor = "#FFAE00";
        private const string UnableColor = "#737380";
        /// <summary>
        /// Holds the one-second interval started by CheckState; ChangeTimer disposes it once the
        /// chest becomes available.
        /// </summary>
        private IDisposable timer;
        private Button FreeButton => GetComponent<Button>();
        private const float Interval = 1f;

        [UsedImplicitly]
        private void Start()
        {
            FreeButton.OnClickAsObservable().Subscribe(OnClick);
            CheckState();
        }

        private void CheckState()
        {
            FreeButton.interactable = IsAble;
            images.ForEach(x => x.color = IsAble ? AbleColor.TryParseColor() : UnableColor.TryParseColor());
            if (IsAble)
            {
                text.text = @_.GetString("Free chest").ToUpper();
            }
            else
            {
                // Each tick calls ChangeTimer, which both redraws the label and notices when the
                // wait has ended.
                timer = Observable.Interval(TimeSpan.FromSeconds(Interval)).Subscribe(x =>
                {
                    ChangeTimer();
                });
            }
        }

        private void ChangeTimer()
        {
            if (!IsAble)
            {
                // The label shows DateTime.Now minus the unlock moment, formatted as hours,
                // minutes and seconds.
                var value = DateTime.Now - CurrentTimer;
                text.text = value.ToString("hh\\:mm\\:ss");
            }
            else if (!FreeButton.interactable)
            {
                // The check on interactable ensures this runs only once: CheckState then sets
                // interactable to true, so later ticks do nothing.
                timer.DisposeSafe();
                CheckState();
            }
        }

        private void OnClick(Unit unit)
        {
            // Any earlier ad subscription is dropped first, so one click has only one AdWatched
            // listener.
            adWather.DisposeSafe();
            adWather = UnityAdsBehaviour.Instance.ShowListener.Subscribe(AdWatched, ex => WxLogger.Err(ex));
            UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.FreeChest);
        }

        private IDisposable adWather;
        
        private void AdWatched(bool isFinished)
        {
            // Only a finished ad resets the claim time; a skipped or failed ad leaves the chest as
            // it was.
            if (adWather != null && isFinished)
            {
                PrefsStorage.Instance.TimeLastFreeChest = DateTime.Now;
            }
            ChangeTimer();
            CheckState();
            adWather.DisposeSafe();
            adWather = null;
        }

        /// <summary>
        /// Unlock moment: for example, a last claim at 12:00:00 unlocks at 12:00:10.
        /// </summary>
        private DateTime CurrentTimer => PrefsStorage.Instance.TimeLastFreeChest + TimeSpan.FromMilliseconds(10000);

        private bool IsAble => CurrentTimer < DateTime.Now;
    }
}
