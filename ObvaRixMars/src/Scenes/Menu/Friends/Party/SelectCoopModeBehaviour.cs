/*
 * Asks the player to pick a co-op mode and reports the choice once. StartGameWithOutFriend opens
 * the dialog and returns a fresh subject. The random-partner button sends true, the friend button
 * sends false and any close button sends null, after which the subject completes and the dialog
 * closes.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Party
{
    public class SelectCoopModeBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Button randomDuo;
        [SerializeField] private Button friendDuo;

        [SerializeField] private Button[] closeButtons;

        private Subject<bool?> selectedModeSubject;

        private void Awake()
        {
            randomDuo.OnClickAsObservable().Subscribe(_ => CloseWithResult(true));
            friendDuo.OnClickAsObservable().Subscribe(_ => CloseWithResult(false));
            
            foreach (var button in closeButtons)
            {
                button.OnClickAsObservable().Subscribe(_ => CloseWithResult(null));
            }
        }

        public IObservable<bool?> StartGameWithOutFriend()
        {
            selectedModeSubject.DisposeSafe();
            
            selectedModeSubject = new Subject<bool?>();
            Open();
            return selectedModeSubject;
        }

        private void CloseWithResult(bool? result)
        {
            if (selectedModeSubject != null)
            {
                selectedModeSubject.OnNext(result);
                selectedModeSubject.OnCompleted();
                // Clearing the subject makes later clicks only close the dialog, so each caller
                // receives a single value.
                selectedModeSubject = null;
            }
            
            Close();
        }
    }
}
