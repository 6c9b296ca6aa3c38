using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Navigation.UINavigation
{
    /// <summary>
    /// An item that holds the items below it in the hierarchy as a stack: the last opened shows,
    /// the ones under it hide, and going back closes the top one.
    /// </summary>
    public class UiNavogationItemsBehaviour : UiNavogationItemBehaviour
    {
        private readonly List<UiNavogationItemBehaviour> openedItems = new List<UiNavogationItemBehaviour>();

        /// <summary>
        /// Raised when an item opens or closes here or in a container below.
        /// </summary>
        public event Action UpdatedNavigationTree;

        public UiNavogationItemBehaviour CurrentItem => openedItems.LastOrDefault();

        /// <summary>
        /// The current item of the deepest container that has one.
        /// </summary>
        public UiNavogationItemBehaviour DeepCurrentItem
        {
            get
            {
                var current = CurrentItem;
                while (current is UiNavogationItemsBehaviour items && items.CurrentItem != null)
                {
                    current = items.CurrentItem;
                }

                return current;
            }
        }

        /// <summary>
        /// Hides the items of the hierarchy below that are not open, so that only opened items
        /// show.
        /// </summary>
        public void InitAllChild()
        {
            foreach (var item in GetComponentsInChildren<UiNavogationItemBehaviour>(true))
            {
                if (item != this && !item.IsOpen)
                {
                    item.Hide();
                }
            }
        }

        public virtual void NavigateBack()
        {
            var current = CurrentItem;
            if (current is UiNavogationItemsBehaviour items && items.CurrentItem != null)
            {
                items.NavigateBack();
            }
            else if (current != null)
            {
                current.Close();
            }
        }

        public override void Close()
        {
            foreach (var item in openedItems.ToArray().Reverse())
            {
                item.Close();
            }

            base.Close();
        }

        internal void OpenItem(UiNavogationItemBehaviour item)
        {
            if (item.IsOpen && CurrentItem == item)
            {
                return;
            }

            var index = openedItems.IndexOf(item);
            if (index >= 0)
            {
                foreach (var above in openedItems.Skip(index + 1).Reverse().ToArray())
                {
                    above.Close();
                }
            }
            else
            {
                CurrentItem?.Hide();
                openedItems.Add(item);
                item.MarkOpen();
            }

            item.Show();
            NotifyUpdatedNavigationTree();
        }

        internal void CloseItem(UiNavogationItemBehaviour item)
        {
            if (!openedItems.Contains(item))
            {
                return;
            }

            var wasCurrent = CurrentItem == item;
            openedItems.Remove(item);
            item.Hide();
            item.MarkClosed();
            if (wasCurrent)
            {
                CurrentItem?.Show();
            }

            NotifyUpdatedNavigationTree();
        }

        private void NotifyUpdatedNavigationTree()
        {
            UpdatedNavigationTree?.Invoke();
            ParentItems?.NotifyUpdatedNavigationTree();
        }
    }
}
