/*
 * Opens the in-game tutorial and reports its closing. ShowTutorial returns a fresh subject that
 * emits once and completes when any close button is clicked, while an outside Close completes it
 * without emitting. Each call to ShowTutorial first completes the previous subject.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial
{
    /// <summary>
    /// Play scene tutotials
    /// </summary>
    public class TutorialNavigationBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Button[] closeButtons;
        private Subject<Unit> closedSubject;

        private void Awake()
        {
            foreach (var button in closeButtons)
            {
                // AddTo ties each click subscription to this object's lifetime.
                button.OnClickAsObservable().Subscribe(_ => CloseTutor()).AddTo(this);
            }
        }

        public IObservable<Unit> ShowTutorial()
        {
            ClearSubject();
            closedSubject = new Subject<Unit>();
            Open();
            AnalyticsWrapper.LogShowTutorial();
            return closedSubject;
        }

        private void CloseTutor()
        {
            base.Close();
            // A subscriber that shows the tutorial again has already cleared this subject and
            // holds a new one, which stays open.
            var subject = closedSubject;
            subject?.OnNext(Unit.Default);
            if (closedSubject == subject)
            {
                ClearSubject();
            }
            AnalyticsWrapper.LogCloseTutorial();
        }

        public override void Close()
        {
            base.Close();
            ClearSubject();
        }

        private void ClearSubject()
        {
            // Completing before disposing lets subscribers see the end. Setting the field to null
            // makes later clears and closes leave it alone.
            closedSubject?.OnCompleted();
            closedSubject?.Dispose();
            closedSubject = null;
        }
    }
}
