/*
 * Switches the splash screen between its loading view (logo, character image and progress slider)
 * and a message panel, and passes through the panel's view type and close events.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Root
{
    public class SplashLayoutBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject logoImage;
        [SerializeField] private GameObject manImage;
        [SerializeField] private GameObject loadingSlider;
        [SerializeField] private MessagesViewBehaviour messagesBehaviour;

        /// <summary>
        /// Message, ReleaseNotes and UpdateAvailable hide the loading view and let the panel render
        /// the wrapper. Any other type shows the loading view and hides the panel without
        /// rendering, so the wrapper is ignored.
        /// </summary>
        public void Render(MessageViewType type, MessagesWrapper wrapper = null)
        {
            if (MessageViewType.Message == type)
            {
                GameObjects.Active(messagesBehaviour);
                GameObjects.NotActive(logoImage, manImage, loadingSlider);
                messagesBehaviour.Render(type, wrapper);
            }
            else if (MessageViewType.ReleaseNotes == type || MessageViewType.UpdateAvailable == type)
            {
                GameObjects.Active(messagesBehaviour);
                GameObjects.NotActive(logoImage, manImage, loadingSlider);
                messagesBehaviour.Render(type, wrapper);
            }
            else
            {
                GameObjects.Active(logoImage, manImage, loadingSlider);
                GameObjects.NotActive(messagesBehaviour);
            }
        }

        public MessageViewType ViewType
        {
            get { return messagesBehaviour.ViewType; }
        }

        /// <summary>
        /// Close events come straight from the message panel, so subscribers are notified only by
        /// that panel.
        /// </summary>
        public IObservable<Unit> CloseListener
        {
            get { return messagesBehaviour.CloseListener; }
        }
    }
}
