/*
 * Keeps a group of match buttons in sync so one mode is current, and publishes each selection
 * through UpdatedState. Start picks Solo, subscribes every button's click to SelectState and
 * paints the initial look. Without isShowAll the list acts as a drop-down: a first click only
 * expands it, and the next click picks a mode and collapses it, with isShowLayout tracking the
 * expanded state. With isShowAll set, every click picks a mode at once.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public class MatchButtonModeBehaviour : MonoBehaviour
    {
        [SerializeField] bool isShowAll;
        [SerializeField] MatchButtonBehaviour[] stateObjects;
        
        readonly Subject<MatchMode> updatedStateSubject = new Subject<MatchMode>();
        
        bool isShowLayout;
        MatchMode currentState;
        
        public IObservable<MatchMode> UpdatedState => updatedStateSubject;

        public MatchMode CurrentState
        {
            get => currentState;
            private set
            {
                currentState = value;
                // Each assignment emits, even when the mode is unchanged.
                updatedStateSubject.OnNext(currentState);
            }
        }

        void Start()
        {
            // This is set before the guard, so Solo is published even when no buttons get wired.
            CurrentState = MatchMode.Solo;
            
            // If the array is empty or any entry lacks a Button, no clicks are wired and the
            // buttons keep their scene state.
            if(stateObjects.Length == 0 || !stateObjects.All(x => x.Button != null))
                return;
            
            foreach (var stateObject in stateObjects)
            {
                var isCurrent = CurrentState == stateObject.State;
                stateObject.Button.OnClickAsObservable()
                    .Subscribe(_ => SelectState(stateObject))
                    .AddTo(this);
                
                stateObject.ChangeState(isCurrent, isShowAll);
            }
        }

        void RenderAllStates(bool isShow)
        {
            foreach (var item in stateObjects)
            {
                if (item.State == currentState)
                {
                    item.gameObject.SetActive(true);
                }
                else item.gameObject.SetActive(isShow);
            }
        }

        void SelectState(MatchButtonBehaviour obj)
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(
                WxScene.Menu,
                Sound.ButtonClick);

            // In collapsed mode the first click, even on the current button, only reveals the
            // other options without selecting one.
            if (!isShowLayout && !isShowAll)
            {
                isShowLayout = true;
                RenderAllStates(isShowLayout);
            }
            else
            {
                if (stateObjects.Length != 0)
                {
                    foreach (var item in stateObjects)
                    {
                        var isCurrent = obj.State == item.State;
                        item.ChangeState(isCurrent, isShowAll);
                    }

                    // The mode is published after the buttons are restyled, so subscribers see the
                    // new look already applied.
                    CurrentState = obj.State;
                }

                if (!isShowAll)
                {
                    isShowLayout = false;
                    RenderAllStates(isShowLayout);
                }
            }
        }
    }
}
