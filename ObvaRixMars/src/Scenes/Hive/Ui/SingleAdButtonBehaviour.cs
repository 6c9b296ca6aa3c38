/*
 * Shows an ad button only when ad pacing allows it, and reports a completed ad through the
 * observable that InitAdButton returns. That observable emits once after an ad shows successfully
 * and then completes, and the button hides itself at that point. Calling InitAdButton again
 * completes any earlier observable first.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Services;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class SingleAdButtonBehaviour : MonoBehaviour
    {
        [SerializeField] private Button adButton;

        private Subject<Unit> showedSubject;
        
        private void Reset()
        {
            adButton = GetComponent<Button>();
        }

        private void Awake()
        {
            UnityAdsBehaviour.Instance.ShowListener.Subscribe(ShowedAd).AddTo(this);
            adButton.OnClickAsObservable().Subscribe(_ => ShowAdIfNeeded()).AddTo(this);
        }

        public IObservable<Unit> InitAdButton()
        {
            // When pacing is not ready, the button is hidden and the caller gets an empty stream
            // that completes at once.
            var observable = Observable.Empty<Unit>();
            ClearSubject();
			
            var ready = UnityAdsBehaviour.Instance.PacingReady;
            gameObject.SetActive(ready);
            if (ready)
            {
                showedSubject = new Subject<Unit>();
                observable = showedSubject;
            }

            return observable;
        }

        private void ClearSubject()
        {
            if (null != showedSubject)
            {
                showedSubject.OnCompleted();
                showedSubject.Dispose();
                showedSubject = null;
            }
        }
        
        private void ShowAdIfNeeded()
        {
            // Clicks do nothing until InitAdButton has handed out a live subject.
            if (null != showedSubject)
            {
                UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.MultiplyBattleRevard);
            }
        }
        
        private void ShowedAd(bool isShow)
        {
            // Results with isShow false, or results that arrive with no live subject, are ignored.
            if (isShow && null != showedSubject)
            {
                showedSubject.OnNext(Unit.Default);
                gameObject.SetActive(false);
                ClearSubject();
            }
        }
    }
}
