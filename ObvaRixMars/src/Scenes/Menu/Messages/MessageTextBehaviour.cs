/*
 * Shows a text message for 3.2 seconds and then hides its game object. Calling SetMessage again
 * cancels the pending timer, swaps the text and starts over, and Active is true only while a timer
 * is pending.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Messages {
    public class MessageTextBehaviour : MonoBehaviour {
        [SerializeField] private UnityEngine.UI.Text messageText;
        
        public bool Active => disposable != null;

        private IDisposable disposable;
        
        [UsedImplicitly]
        private void Reset() {
            messageText = GetComponent<Text>();
        }

        public void SetMessage(string message) {
            disposable.DisposeSafe();
            messageText.text = message;
            gameObject.SetActive(true);
            
            disposable = Observable.Timer(TimeSpan.FromSeconds(3.2)).Subscribe(_ => {
                gameObject.SetActive(false);
            }, () => {
                disposable.DisposeSafe();
                disposable = null;
            }).AddTo(this);
        }
    }
}
