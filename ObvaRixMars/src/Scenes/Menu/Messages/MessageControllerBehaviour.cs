using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Messages {
    /// <summary>
    /// The menu's toasts: messages wait in turn and each goes to the first text that is not
    /// showing one.
    /// </summary>
    public class MessageControllerBehaviour : MonoBehaviour {
        [SerializeField] private MessageTextBehaviour[] messageTexts;

        private readonly Queue<string> messages = new Queue<string>();

        public static MessageControllerBehaviour Instance { get; private set; }

        [UsedImplicitly]
        private void Awake() {
            Instance = this;
        }

        [UsedImplicitly]
        private void Update() {
            while (messages.Count > 0) {
                var free = messageTexts.FirstOrDefault(x => x != null && !x.Active);
                if (free == null) {
                    return;
                }

                free.SetMessage(messages.Dequeue());
            }
        }

        public void ShowMessage(string message) {
            messages.Enqueue(message);
        }

        /// <summary>
        /// Shown in debug builds only.
        /// </summary>
        public void ShowDevelopMessage(string message) {
            WxDebug.Apply(() => ShowMessage(message));
        }
    }
}
