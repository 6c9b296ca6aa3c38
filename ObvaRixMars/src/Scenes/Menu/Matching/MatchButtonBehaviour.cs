/*
 * Drives one selectable match-mode button: its active or inactive look, whether it is shown, and a
 * level lock. Awake caches the Button and hands Init a level selector plus UpdateLockState, so
 * level changes in meta data re-run the lock check. ChangeState, called by the owning mode
 * selector, repaints the button and re-reads the current level itself. Button must be cached
 * before any lock update, since UpdateLockState writes its interactable flag.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public class MatchButtonBehaviour : MetaReflectorBehaviour
    {
        const string ActiveTextColor = "#FFBE27";
        const string NotActiveTextColor = "#6A687C";
        
        [SerializeField] MatchMode state;

        [Header("State Properties")]
        [SerializeField] GameObject activeIcon;
        [SerializeField] GameObject notActiveIcon;
        [SerializeField] GameObject lineImage;
        [SerializeField] Text text;

        [Header("Lock Properties")] 
        [SerializeField] int lockLevel;
        [SerializeField] GameObject lockObject;
        [SerializeField] Text lockText;
        
        public Button Button { get; private set; }
        public MatchMode State => state;

        void Awake()
        {
            Button = GetComponent<Button>();
           
            Init<int>(
                x => x.Level,
               (meta) => { return meta.Level; },
                UpdateLockState);
        }
        
        public void ChangeState(bool isActive, bool isShowAll)
        {
            var level = MetaManager.Instance.MetaData.Level;
            
            var textColor = isActive
                ? RichUnity.TryParseColor(ActiveTextColor)
                : RichUnity.TryParseColor(NotActiveTextColor);

            activeIcon.SetActive(isActive);
            notActiveIcon.SetActive(!isActive);
            lineImage.SetActive(!isActive);
            
            UpdateLockState(level);
            
            lockText.text = string.Format(@_.GetString("From {0} level").ToUpper(), lockLevel);
            text.color = textColor;
            
            switch (isShowAll)
            {
                case true:
                    // In show-all mode every button stays visible and the divider line shows on
                    // all but the Solo button, overriding the active-based choice made above.
                    lineImage.SetActive(state != MatchMode.Solo);
                    gameObject.SetActive(true);
                    break;
                case false:
                    // Collapsed mode shows only the active button, with its line hidden.
                    lineImage.SetActive(!isActive);
                    gameObject.SetActive(isActive);

                    if (isActive)
                    {
                        // The index comes from this object's own child count minus two; with four
                        // children the button moves to sibling position 2.
                        var childInListCount = transform.childCount - 2;
                        transform.SetSiblingIndex(childInListCount);
                    }

                    break;
            }
        }

        void UpdateLockState(int level)
        {
            // The comparison is strict: with lockLevel 5, level 4 is locked and level 5 is
            // unlocked.
            var isLocked = level < lockLevel;
                
            lockObject.SetActive(isLocked);
            Button.interactable = !isLocked;
            text.gameObject.SetActive(!isLocked);
        }
    }
}
