/*
 * Fills one queue row with an icon and a label chosen by a key. The resource, armor and ammo keys
 * each pick a fixed sprite from resIcon and show the given value. Any other key is treated as an
 * item id: its uppercased name is shown, and the text is tinted by its rarity token when one
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor {
    public class TakeQueueItemBehaviour : MonoBehaviour {
        public const string Resource1Key = "res1";
        public const string Resource2Key = "res2";
        public const string ArmorKey = "armor";
        public const string AmmoKey = "ammo";
        public const string ItemKey = "item";
        public const string AmmoIdKey = "6000";
        private const string ZeroLevel = "0";

        [SerializeField] private Image slotIcon;
        [SerializeField] private Text currentText;
        /// <summary>
        /// Read at indexes 0 to 3 for the two resources, armor and ammo, so those keys need at
        /// least four sprites here.
        /// </summary>
        [SerializeField] private Sprite[] resIcon;

        public void Init (string key, string value) {
            // Default tint is the Frame rarity color at 0.8; only the item branch below can
            // override it.
            currentText.color = MenuStylingBehaviour.Istance.GetCardColor(RarityToken.Frame, 0.8f);
            switch (key) {
                case Resource1Key:
                    slotIcon.sprite = resIcon[0];
                    // The value follows in brackets, so value 12 shows the uppercased localized
                    // label followed by [12].
                    currentText.text = $"{@_.GetString("Bolt").ToUpper()} [{value}]";
                    slotIcon.gameObject.SetActive(true);
                    break;
                case Resource2Key:
                    slotIcon.sprite = resIcon[1];
                    currentText.text = $"{@_.GetString("Spring").ToUpper()} [{value}]";
                    slotIcon.gameObject.SetActive(true);
                    break;
                case ArmorKey:
                    slotIcon.sprite = resIcon[2];
                    currentText.text = value;
                    slotIcon.gameObject.SetActive(true);
                    break;
                case AmmoKey:
                    slotIcon.sprite = resIcon[3];
                    currentText.text = value;
                    slotIcon.gameObject.SetActive(true);
                    break;
                // The value is ignored here: the key serves as the item id for both the rarity
                // lookup and the name lookup, and the icon is hidden.
                default:
                    slotIcon.gameObject.SetActive(false);
                    var token = MetaSettings.Settings.RarityTokens.GetToken(key);
                    if (token != null) {
                        var rarity = token.Rarity;
                        var color = MenuStylingBehaviour.Istance.GetCardColor(rarity, 0.8f);
                        currentText.color = color;
                    }
                    currentText.text = ItemsNamesStorage.GetItemName(key).ToUpper();
                    break;
            }
        }
    }
}
