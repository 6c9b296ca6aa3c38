using System;
using UnityEngine;

namespace ObvaRix.Mars.Navigation.UINavigation
{
    /// <summary>
    /// A screen or popup of the menu's navigation tree. Opening it shows it on top of the items
    /// container above it in the hierarchy, which hides the item that was on top; closing it shows
    /// that item again.
    /// </summary>
    public class UiNavogationItemBehaviour : MonoBehaviour
    {
        [SerializeField] private NavigationItems navigationItem;
        [SerializeField] private bool hideBackButton;

        private UiNavogationItemsBehaviour parentItems;

        /// <summary>
        /// Raised each time the item shows: when opened, and when the item above it closes.
        /// </summary>
        public event Action<UiNavogationItemBehaviour> Opened;

        public event Action<UiNavogationItemBehaviour> Closed;

        public NavigationItems NavigationItem => navigationItem;

        public bool HideBackButton => hideBackButton;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Open and not hidden under another item.
        /// </summary>
        public bool IsActive => IsOpen && gameObject.activeSelf;

        internal UiNavogationItemsBehaviour ParentItems
        {
            get
            {
                if (parentItems == null)
                {
                    for (var parent = transform.parent; parent != null && parentItems == null; parent = parent.parent)
                    {
                        parentItems = parent.GetComponent<UiNavogationItemsBehaviour>();
                    }
                }

                return parentItems;
            }
        }

        public virtual void Open()
        {
            if (ParentItems != null)
            {
                ParentItems.OpenItem(this);
            }
            else
            {
                MarkOpen();
                Show();
            }
        }

        public virtual void Close()
        {
            if (ParentItems != null)
            {
                ParentItems.CloseItem(this);
            }
            else if (IsOpen)
            {
                Hide();
                MarkClosed();
            }
        }

        internal void MarkOpen()
        {
            IsOpen = true;
        }

        internal void MarkClosed()
        {
            IsOpen = false;
            Closed?.Invoke(this);
        }

        internal void Show()
        {
            gameObject.SetActive(true);
            Opened?.Invoke(this);
        }

        internal void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
