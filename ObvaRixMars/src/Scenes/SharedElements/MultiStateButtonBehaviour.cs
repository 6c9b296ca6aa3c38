/*
 * Base for a button that cycles through a list of states. Each entry pairs a GameObject with a
 * state value. Awake hides every GameObject, shows the first, and publishes its state. Each click
 * then moves to the next entry, wrapping to the first after the last, and publishes the new state.
 * UpdatedState is a plain Subject, so anyone subscribing after Awake misses the initial state and
 * should read CurrentState instead. An empty list or any entry without a GameObject makes Awake
 * return early, leaving the button unwired and CurrentState at its default.
 */
using JetBrains.Annotations;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace ObvaRix.Mars.Scenes.SharedElements
{
    // ReSharper disable once InconsistentNaming
    public abstract class MultiStateButtonBehaviour<T> : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private StateObject<T>[] stateObjects;

        private T currentState;
        private readonly Subject<T> updatedStateSubject = new Subject<T>();

        public IObservable<T> UpdatedState
        {
            get { return updatedStateSubject; }
        }

        public T CurrentState
        {
            get { return currentState; }
            // Publishes on every assignment, even when the value is unchanged.
            private set
            {
                currentState = value;
                updatedStateSubject.OnNext(currentState);
            }
        }

        private void Awake()
        {
            // invariant check
            if (stateObjects.Length == 0 || !stateObjects.All(x => null != x.GameObject))
            {
                return;
            }

            // AddTo ties the subscription to this component's lifetime, ending it on destroy.
            button.OnClickAsObservable().Subscribe(_ => ChangeState()).AddTo(this);

            foreach (var stateObject in stateObjects)
            {
                stateObject.GameObject.SetActive(false);
            }

            stateObjects[0].GameObject.SetActive(true);
            CurrentState = stateObjects[0].State;
        }

        private void ChangeState()
        {
            // The current position comes from the first active GameObject, not from currentState.
            // If none is active, the index is -1 and the click is ignored.
            var index = Array.FindIndex(stateObjects, x => x.GameObject.activeSelf);

            if (index < 0 || index >= stateObjects.Length)
            {
                return;
            }

            // With three entries, index 2 becomes 3 and wraps to 0.
            var newIndex = index + 1;
            if (newIndex >= stateObjects.Length)
            {
                newIndex = 0;
            }

            stateObjects[index].GameObject.SetActive(false);
            stateObjects[newIndex].GameObject.SetActive(true);
            CurrentState = stateObjects[newIndex].State;
        }

        /// <summary>
        /// Serializable so the inspector can populate the stateObjects array.
        /// </summary>
        [Serializable]
        // ReSharper disable once InconsistentNaming
        private class StateObject<TL>
        {
            [UsedImplicitly]
            public GameObject GameObject;

            [UsedImplicitly]
            public TL State;
        }
    }
}
