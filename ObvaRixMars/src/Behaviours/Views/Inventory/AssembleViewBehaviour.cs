/*
 * Shows a crafting progress panel. Render, given a non-zero duration, shows the panel, optionally
 * sets the item sprite, marks Assembling, and starts a coroutine that fills the slider from 0 to
 * 1. The cancel button closes the panel, notifies CancelListener subscribers and plays a click
 * sound. Only one progress coroutine runs at a time, because starting a new one or closing the
 * panel stops the stored one. Assembling becomes false only in CloseAssemblePanel, not when the
 * bar fills.
 */
using JetBrains.Annotations;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;
using UniRx;
using static ObvaRix.Mars.Util.GameObjects;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class AssembleViewBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject assemblePanelObject;
        [SerializeField] private Slider progressSlider;
        [SerializeField] private Text progressText;
        [SerializeField] private Image itemImage;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Text assemblingText;

        /// <summary>
        /// Holds the running progress enumerator so it can be stopped later.
        /// </summary>
        private IEnumerator renderCoroutine;
        private readonly ISubject<Unit> cancelSubject = new Subject<Unit>();

        [UsedImplicitly]
        private void Start()
        {
            assemblingText.text = _.GetString("Crafting").ToUpper() + "...";

            // The panel is closed before subscribers are told, so they see Assembling as false.
            cancelButton.onClick.AsObservable().Subscribe(_ =>
            {
                CloseAssemblePanel();
                cancelSubject.OnNext(Unit.Default);
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
            });
        }

        public void Render(float seconds = 0f, Sprite sprite = null)
        {
            // A zero duration leaves the panel and the Assembling flag untouched.
            if (!seconds.IsZeroFloat())
            {
                if(null != sprite)
                {
                    itemImage.sprite = sprite;
                }
                Active(assemblePanelObject);
                RenderAssembleProgress(seconds);
                Assembling = true;
            }
        }

        public void CloseAssemblePanel()
        {
            NotActive(assemblePanelObject);
            Assembling = false;

            if (renderCoroutine != null)
            {
                StopCoroutine(renderCoroutine);
                renderCoroutine = null;
            }
        }

        private void RenderAssembleProgress(float seconds)
        {
            // Requires an InventoryBehaviour on the same GameObject and hides its notification
            // object while crafting.
            GetComponent<InventoryBehaviour>().InventoryNotificationObject.SetActive(false);

            if (renderCoroutine != null)
            {
                StopCoroutine(renderCoroutine);
                renderCoroutine = null;
            }

            renderCoroutine = DoRenderProgressEffect(seconds);
            StartCoroutine(renderCoroutine);
        }

        private IEnumerator DoRenderProgressEffect(float time)
        {
            float currentTime = 0f;
            progressSlider.value = 0;

            while (progressSlider.value < 1)
            {
                // Lerp clamps its fraction to 0..1, so the loop ends once currentTime reaches
                // time. With time 2 and steps of 0.5 s the slider shows 0, 25, 50, 75 and 100%.
                progressSlider.value = Mathf.Lerp(0f, 1f, currentTime / time);
                progressText.text = Mathf.Round(progressSlider.value * 100) + "%";
                currentTime += UnityEngine.Time.deltaTime;
                yield return null;
            }
            // Cleared after completion so that later stop calls skip a coroutine that has already
            // finished.
            renderCoroutine = null;
        }

        public IObservable<Unit> CancelListener
        {
            get { return cancelSubject; }
        }

        public bool Assembling { get; private set; }
    }
}
