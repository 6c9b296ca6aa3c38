/*
 * Shows a panel listing the items found near the actor. Render rebuilds one cell per item and
 * sizes the panel to the item count. It funnels every cell's action into ActionListener. Open
 * shows the panel at one of two positions. Close hides it and signals CloseListener, and the close
 * button triggers Close with a click sound.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class BoxInventoryBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Panel height by item count: one item gives 280, two give 440, three or more give 520.
        /// </summary>
        private const int LayoutHeightMax = 520;
        private const int LayoutHeightTwo = 440;
        private const int LayoutHeightOne = 280;
        [SerializeField] private GameObject layout;
        [SerializeField] private Button closeButton;
        [SerializeField] private Transform listLayout;
        [SerializeField] private GameObject cellPrefab;
        [SerializeField] private Vector2 defaultPoisition;
        [SerializeField] private Vector2 openChestPosition;
        [SerializeField] private Text nearbyText;

        private readonly ISubject<Unit> closeSubject = new Subject<Unit>();
        /// <summary>
        /// Merges the action streams of all cells built by Render, so listeners subscribe once here
        /// rather than per cell.
        /// </summary>
        private readonly ISubject<BoxInventoryListItemBehaviour.BoxInventoryListArgs> actionSubject = new Subject<BoxInventoryListItemBehaviour.BoxInventoryListArgs>();

        [UsedImplicitly]
        private void Awake()
        {
            closeButton.onClick.AsObservable().Subscribe(_ =>
            {
                Close();
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
            });

            nearbyText.text = "Nearby".GetString().ToUpper();
        }

        public void Render(List<ActorInventoryBehaviour.OverlapItem> overlapItems)
        {
            // Old cells are removed first, so a repeated Render replaces the list rather than
            // appending to it.
            listLayout.ClearUnsafe(false);
            var itemCount = 0;
            overlapItems.ForEach(i =>
            {
                itemCount++;
                var temp = Instantiate(cellPrefab, Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the list.
                temp.transform.SetParent(listLayout,false);
                var component = temp.GetComponent<BoxInventoryListItemBehaviour>();
                // An item on the ground goes under the reserved unboxed id, one in a box under the
                // box's id.
                component.Render(i.Boxed ? i.DropBox.Id : BoxInventoryListItemBehaviour.BoxInventoryListArgs.UnboxedId, i.Item);
                component.ActionListener.Subscribe(args => { actionSubject.OnNext(args); });
            });

            var x = layout.GetComponent<RectTransform>().sizeDelta.x;
            // For example, 3 items give 520 and 1 item gives 280.
            var y = itemCount > 2 ? LayoutHeightMax : itemCount == 1 ? LayoutHeightOne : LayoutHeightTwo;
            layout.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
        }

        public void Open(bool isBox= false)
        {
            // An open box uses openChestPosition; anything else uses defaultPoisition.
            layout.GetComponent<RectTransform>().localPosition = isBox ? openChestPosition : defaultPoisition;
            GameObjects.Active(layout);
        }

        public void Close()
        {
            GameObjects.NotActive(layout);
            // Emits on every call, so listeners are told of closes that come from outside code as
            // well as from the button.
            closeSubject.OnNext(Unit.Default);
        }

        public IObservable<Unit> CloseListener => closeSubject;

        public IObservable<BoxInventoryListItemBehaviour.BoxInventoryListArgs> ActionListener => actionSubject;

    }
}
