/*
 * Turns the menu camera and its flare layer off while a navigation item is open, and back on when
 * it closes. It does this by subscribing to that item's Opened and Closed events for as long as
 * this component lives.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
    public class MenuCameraEnabledBehaviour : MonoBehaviour
    {
        [SerializeField]
        private FlareLayer flareLayer;

        [SerializeField]
        private Camera currentCamera;

        [SerializeField]
        private UiNavogationItemBehaviour navifationItem;

        /// <summary>
        /// Reset runs in the editor when the component is added or reset, and pre-fills the flare
        /// layer and camera from the same GameObject. The navigation item still has to be assigned
        /// by hand.
        /// </summary>
        private void Reset()
        {
            flareLayer = GetComponent<FlareLayer>();
            currentCamera = GetComponent<Camera>();
        }

        private void Awake()
        {
            Observable.FromEvent<UiNavogationItemBehaviour>(x => navifationItem.Opened += x, x => navifationItem.Opened -= x)
                .Subscribe(x => UpdateActive(false), ex => WxLogger.Err(ex)).AddTo(this);
            Observable.FromEvent<UiNavogationItemBehaviour>(x => navifationItem.Closed += x, x => navifationItem.Closed -= x)
                .Subscribe(x => UpdateActive(true), ex => WxLogger.Err(ex)).AddTo(this);
        }

        /// <summary>
        /// Camera and flare layer always get the same enabled state.
        /// </summary>
        private void UpdateActive(bool isActive)
        {
            flareLayer.enabled = isActive;
            currentCamera.enabled = isActive;
        }
    }       
}
