using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    /// <summary>
    /// One day's cell in the daily-rewards popup, with three looks: taken (Assembled), claimable
    /// (CanTake) and disabled. Setting DailyRevard applies the taken state first and the claimable
    /// state second, then sets the icon and the reward text. The colors are held as hex strings and
    /// converted with TryParseColor each time they are used.
    /// </summary>
    public class DailyRewardCellBehaviour : MonoBehaviour
    {
        private readonly string сanTakeColor = "#8a4e00";
        private readonly string canTakeBottomColor = "#FFBE27";
        private readonly string disableColor = "#1F1F24";
        private readonly string disableBottomColor = "#959595";
        
        [SerializeField] private Text dayText;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image iconRevardImage;
        [SerializeField] private Image assembledRevardImage;
        [SerializeField] private Image rewardBackgroundImage;
        [SerializeField] private Text revardText;
        [SerializeField] private GameObject shineImageObject;
        private GiftDef dailyRevard;

        /// <summary>
        /// The taken state is stored only as the active flag of the assembled image; setting it
        /// also turns the shine off.
        /// </summary>
        private bool Assembled
        {
            get => assembledRevardImage.gameObject.activeSelf;
            set
            {
                assembledRevardImage.gameObject.SetActive(value);
                backgroundImage.color = value ? сanTakeColor.TryParseColor() : disableColor.TryParseColor();
                rewardBackgroundImage.color = value ? disableBottomColor.TryParseColor() : Color.white;
                revardText.color = value ? Color.white : Color.black;
                dayText.color = Color.white;
                shineImageObject.SetActive(false);
            }
        }

        private bool CanTake
        {
            get => backgroundImage.color.Equals(сanTakeColor);
            set
            {
                // A taken cell keeps its look; the claimable styling is not applied on top of it.
                if (Assembled)
                    return;
       
                backgroundImage.color = value ? сanTakeColor.TryParseColor() : disableColor.TryParseColor();
                rewardBackgroundImage.color = value ? canTakeBottomColor.TryParseColor() : Color.white;
                dayText.color = value ? canTakeBottomColor.TryParseColor() : Color.white;
                revardText.color = Color.black;
                shineImageObject.SetActive(value);
            }
        }

        public GiftDef DailyRevard
        {
            get => dailyRevard;
            set
            {
                dailyRevard = value;
                UpdateViewForRevard(dailyRevard);
            }
        }

        private void UpdateViewForRevard(GiftDef giftDef)
        {
            // The order matters: with Assembled set first, CanTake's guard keeps a taken cell's
            // look, and an untaken cell gets its final colors from CanTake instead of the disabled
            // colors Assembled would write afterwards.
            Assembled = giftDef.IsTaken;
            CanTake = giftDef.CanTake;

            iconRevardImage.sprite = GetSpriteForGifts(giftDef);
            revardText.text = giftDef.Items.GetTextRevard();
        }

        private Sprite GetSpriteForGifts(GiftDef giftDef)
        {
            // The icon is chosen by the gift's item type through
            // MenuItemStorageBehaviour.Instance.
            var giftType = giftDef.Items.GetGiftType();
            return MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(giftType);
        }
    }
}
