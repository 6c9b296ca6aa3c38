/*
 * Category tab buttons that form one radio group shared by every instance. Each instance registers
 * in a static list in Awake and leaves it in OnDestroy. Selected colors the caller as selected and
 * every other registered button as unselected; ProductType names the section the tab stands for.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopRadioButtonBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so the group spans every live instance, whichever hierarchy it sits in.
        /// </summary>
        private static readonly List<ShopRadioButtonBehaviour> Buttons = new List<ShopRadioButtonBehaviour>();

        [SerializeField]
        private Color selectedImageColor;

        [SerializeField]
        private Color unSelectedImageColor;

        [SerializeField]
        private Color selectedTextColor;

        [SerializeField]
        private Color unSelectedTextColor;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Image image;
        
        [SerializeField]
        private ProductType productType;
        
        public ProductType ProductType => productType;
        
        private void Awake()
        {
            // The Contains check prevents double registration.
            if (!Buttons.Contains(this))
            {
                Buttons.Add(this);
            }
        }

        private void OnDestroy()
        {
            Buttons.Remove(this);
        }

        [UsedImplicitly]
        public void Selected()
        {
            UpdatedSelected(true);
            var btns = Buttons.Where(x => x != this);
            foreach (var button in btns)
            {
                button.UpdatedSelected(false);
            }
        }

        private void UpdatedSelected(bool select)
        {
            // A missing image or title is simply not recolored.
            if (image != null) image.color = select ? selectedImageColor : unSelectedImageColor;
            if (title != null) title.color = select ? selectedTextColor : unSelectedTextColor;
        }
    }
}
