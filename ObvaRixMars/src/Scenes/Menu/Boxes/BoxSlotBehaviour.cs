using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// One box slot of the menu: its box's type and the time left to unlock it, counted down every Interval second
    /// from the time left of the last answer. A tap starts unlocking a locked box, opens the skip popup for one that
    /// is unlocking and opens one whose time has run out.
    /// </summary>
    public class BoxSlotBehaviour : MonoBehaviour
    {
        private const float Interval = 1f;

        [SerializeField] private Text typeText;
        [SerializeField] private Text timeText;
        [SerializeField] private Image boxImage;
        [SerializeField] private Button button;

        private BoxDef box;
        private DateTime unlockTime;

        private long TimeLeft => (long) (unlockTime - DateTime.Now).TotalMilliseconds;

        [UsedImplicitly]
        private void Start()
        {
            button.OnClickAsObservable().Subscribe(_ => OnClick()).AddTo(this);
            Observable.Interval(TimeSpan.FromSeconds(Interval)).Subscribe(_ => UpdatedTime()).AddTo(this);
        }

        /// <summary>
        /// Null leaves the slot empty.
        /// </summary>
        public void SetBox(BoxDef value)
        {
            box = value;
            button.interactable = box != null;
            typeText.text = box != null ? @_.GetString(box.Type.ToString()).ToUpper() : string.Empty;
            boxImage.sprite = box != null ? MenuItemStorageBehaviour.Instance.GetBoxIcon(box.Type) : null;
            unlockTime = DateTime.Now + TimeSpan.FromMilliseconds(box?.UnlockTimeLeft ?? 0);
            UpdatedTime();
        }

        private void UpdatedTime()
        {
            if (box == null)
            {
                timeText.text = string.Empty;
            }
            else if (box.Status == BoxStatus.Lock)
            {
                timeText.text = @_.GetString("Tap to unlock").ToUpper();
            }
            else
            {
                timeText.text = TimeLeft > 0 ? Strings.GetChestProccesingTime(TimeLeft) : @_.GetString("Open").ToUpper();
            }
        }

        private void OnClick()
        {
            if (box == null)
            {
                return;
            }

            if (box.Status == BoxStatus.Lock)
            {
                MetaManager.Instance.TapBoxAsync(box).Subscribe(x => { }, ex => WxLogger.Err(ex));
            }
            else if (TimeLeft > 0)
            {
                RootMenuNavigationBehaviour.Instance.SkipPopupBehaviour.Skip(box);
            }
            else
            {
                MetaManager.Instance.OpenBoxAsync(box).Subscribe(x => { }, ex => WxLogger.Err(ex));
            }
        }
    }
}
