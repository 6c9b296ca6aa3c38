/*
 * Runs the profile panel: the player's name, user id, "Player HP" label and the free-rename count
 * or rename price. The edit button swaps the name label for an input field and, on Apple devices
 * with a short parent, lifts the panel. The save button or the end of an edit lowers it again,
 * closes the editor and, for a valid new name, renames. A rename is free while changes remain.
 * Otherwise it needs enough hard currency, else a shop popup, and a confirmation. The request goes
 * through ChangeNameOnBack, which passes the server reply to the meta data or restores the old
 * name on error.
 */
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ProfileSettingsBehaviour : MetaReflectorBehaviour {
        /// <summary>
        /// Lower bound for the input field's width in UpdateEditSize.
        /// </summary>
        private const int MinWidthEditText = 150; 
        private const int MinNameLength = 3;
        /// <summary>
        /// MoveToTop and MoveToBot shift the panel by DeltaHeightChange only when the parent's
        /// height is below this value.
        /// </summary>
        private const int BoundaryHeightValue = 1000;
        private const int DeltaHeightChange = 120;
        
        [SerializeField] private Text userNameText;
        [SerializeField] private Button editButton;
        [SerializeField] private InputField userNameInputField;
        [SerializeField] private Button saveNameButton;
        [SerializeField] private Text userIdText;
        [SerializeField] private Text playerHpText;
        [SerializeField] private GameObject fakeSaveNameIconObject;
        [SerializeField] private Button copyUserIdButton;
        [SerializeField] private Text freeChangeText;
        [SerializeField] private GameObject[] renamePrices;
        [SerializeField] private Text[] renamePriceTexts;

        private int MaxFreeCount => MetaSettings.Settings.CommonSettings.FreeNicknameChangesCount;
        private int CountHardForChange => MetaSettings.Settings.CommonSettings.CostForChangeNickname;
        /// <summary>
        /// E.g. 2 free changes allowed: a change count of 1 still allows a free rename, 2 does not.
        /// </summary>
        private bool CanFreeChangeUserName => MaxFreeCount > Data.NicknameChangeCount;

        private void Awake() {
            editButton.onClick.AsObservable().Subscribe(_ => StartEditUserName()).AddTo(this);
            saveNameButton.onClick.AsObservable().Subscribe(_ => SaveUserNameIfNeeded()).AddTo(this);
            copyUserIdButton.onClick.AsObservable().Subscribe(_ => CopyUserId()).AddTo(this);
            userNameInputField.onValueChanged.AsObservable().Subscribe(EditingText).AddTo(this);
            // Both the save button and the end of an edit lead here; only the first call while the
            // editor is open takes effect.
            userNameInputField.onEndEdit.AsObservable().Subscribe(_ => SaveUserNameIfNeeded()).AddTo(this);

            // Price labels are filled once, as "x" followed by the formatted cost, so a later cost
            // change is not shown.
            foreach (var renamePriceText in renamePriceTexts)
                renamePriceText.text = string.Format("x{0}", Strings.GetFormatedNumber(CountHardForChange));
        }

        private void Start() {
            // Starts in display mode, with the label shown and the editor hidden.
            userNameText.gameObject.SetActive(true);
            userNameInputField.gameObject.SetActive(false);

            Init(settings => settings.UserName, settings => settings.UserName, UpdatedUserName);
            Init(settings => settings.NicknameChangeCount, settings => settings.NicknameChangeCount,
                UpdateCountUserNameNickChange);

            playerHpText.text = "Player HP".GetString().ToUpper();
        }

        /// <summary>
        /// The label text uses the passed count, but the free check reads Data.NicknameChangeCount;
        /// e.g. 3 allowed and 1 used shows "…: 2".
        /// </summary>
        private void UpdateCountUserNameNickChange(int count) {
            if (CanFreeChangeUserName) 
                freeChangeText.text = $"{"Free nickname changes left".GetString()}: {MaxFreeCount - count}";
            
            UpdateUi(CanFreeChangeUserName);
        }

        /// <summary>
        /// The free-change label and the rename price objects are always shown in opposite states.
        /// </summary>
        private void UpdateUi(bool canFreeChangeNick) {
            freeChangeText.gameObject.SetActive(canFreeChangeNick);
            foreach (var priceObj in renamePrices) 
                priceObj.SetActive(canFreeChangeNick == false);
        }

        private void OnEnable() {
            // Refreshes the id every time the panel is enabled.
            UpdateCode(AuthorizationManager.Instance.CurrentAccount.Id);
        }
        private void UpdateCode(string code) {
            if (code != null && null != userIdText) 
                userIdText.text = $"{"User".GetString()} {"Id".GetString().ToUpper()}: {code}";
        }

        /// <summary>
        /// Called on every keystroke, possibly with null. Any text shows the real save button
        /// instead of the placeholder icon, but the button is clickable only at MinNameLength
        /// characters or more.
        /// </summary>
        private void EditingText([CanBeNull] string text) { 
            var field = userNameInputField.textComponent;
            
            bool hasText = text.IsNullOrEmpty() == false;
            float heightTextField = field.rectTransform.sizeDelta.y;
            bool active = hasText && text.Length >= MinNameLength;
            
            field.gameObject.SetActive(false);
            // The content size fitter is on only while there is text, and the width is reset to
            // twenty times the current height on each change.
            field.GetComponent<ContentSizeFitter>().enabled = hasText;
            field.rectTransform.sizeDelta = new Vector2(heightTextField * 20, heightTextField);
            field.gameObject.SetActive(true);
            
            saveNameButton.gameObject.SetActive(hasText);
            fakeSaveNameIconObject.SetActive(!hasText);

            saveNameButton.interactable = active;
        }
        
        private void UpdatedUserName(string userName) {
            userNameText.text = userName;
        }
        private void SaveUserNameIfNeeded() {
            // A save only acts while the editor is open, so MoveToBot runs once for each MoveToTop.
            if (!userNameInputField.gameObject.activeSelf)
                return;
            MoveToBot();
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            // A name is accepted only if it is non-empty, at least 3 characters long and different
            // from the stored one; e.g. "ab" or the current name just closes the editor.
            if (userNameInputField.text.IsNullOrEmpty() == false && userNameInputField.text.Length >= MinNameLength && Data.UserName != userNameInputField.text)
                ChangeName();

            // The editor closes whatever happened above, including a rejected name or a shop
            // popup.
            userNameText.gameObject.SetActive(true);
            userNameInputField.gameObject.SetActive(false);
        }

        private void ChangeName() {
            // The label shows the new name before the server answers; ChangeNameOnBack puts the
            // old one back on error.
            if (CanFreeChangeUserName) {
                userNameText.text = userNameInputField.text;
                ChangeNameOnBack(userNameInputField.text);
                return;    
            }
            
            // Too little hard currency: no rename; the in-app shop opens only if the popup's
            // observable yields true.
            if (Data.Hard < CountHardForChange) {
                RootMenuNavigationBehaviour.Instance.NeedMoreCurrencyPopupBehaviour.GoToShop(ProductType.Inapp)
                    .Where(x => x)
                    .Subscribe(x => RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour.NavigateTo(ProductType.Inapp));
                return;
            }

            // The label changes before the confirmation popup is answered.
            userNameText.text = userNameInputField.text;
            
            RxSharedUIPresenter.PopupObservable
                .MakeSure(WxScene.Menu,
                    popup => {
                        popup.InitButtons(
                            new PopupButtonsBehaviour.ButtonConfig("No thanks".GetString().ToUpper(), PopupButtonBehaviour.ButtonTypeStyle.None),
                            new PopupButtonsBehaviour.ButtonConfig("Yes".GetString().ToUpper(), PopupButtonBehaviour.ButtonTypeStyle.Yellow));
                        popup.TitleText = "Are you sure?".GetString().ToUpper();
                        popup.BodyText = "Are you sure you want to make purchase?"
                            .GetString();
                    },
                    "Yes".GetString().ToUpper(),
                    () => ChangeNameOnBack(userNameInputField.text))
                ;
        }

        private void ChangeNameOnBack(string newNickname) {
            var data = new PlayerNickNameDef {
                Nickname = newNickname
            };

            // On success the server reply goes to the meta data. On failure the error is logged
            // and both label and field go back to Data.UserName.
            Executor.Execute(new PutPlayerNicknameRequest(data))
                .Subscribe(x => MetaManager.Instance.MetaData.UpdateValue(x), ex => {
                    WxLogger.Err(ex);
                    userNameText.text = Data.UserName;
                    userNameInputField.text = Data.UserName;
                });
        }

        private void StartEditUserName() {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            UpdateEditSize();

            // The field starts from the label's current text, not from Data.UserName.
            userNameInputField.text = userNameText.text;
            
            userNameText.gameObject.SetActive(false);
            userNameInputField.gameObject.SetActive(true);
            
            userNameInputField.Select();

            // MoveToTop runs last, once the editor is shown, and is undone by MoveToBot in
            // SaveUserNameIfNeeded.
            MoveToTop();
        }
        /// <summary>
        /// Copies the label's size to the input field, widening it to at least 150; e.g. 90×40
        /// becomes 150×40, while 200×40 stays.
        /// </summary>
        private void UpdateEditSize() {
            var userNameRect = userNameText.gameObject.GetComponent<RectTransform>();
            var userNameInputFieldRect = userNameInputField.gameObject.GetComponent<RectTransform>();

            var size = userNameRect.sizeDelta;
            if (size.x < MinWidthEditText)
                size.x = MinWidthEditText;
            
            userNameInputFieldRect.sizeDelta = size;
        }

        /// <summary>
        /// Lifts this object by 120 only when RichUnity.IsApple() is true and the parent is shorter
        /// than 1000. MoveToBot checks the same condition, so the two cancel out while the parent
        /// height stays on the same side of 1000.
        /// </summary>
        private void MoveToTop() { 
            if (RichUnity.IsApple()) {
                var rect = gameObject.transform.parent.GetComponent<RectTransform>();
                
                if (rect.sizeDelta.y < BoundaryHeightValue) {
                    var buttonRect = gameObject.GetComponent<RectTransform>();
                    var localPos = buttonRect.localPosition;
                    localPos.y += DeltaHeightChange;
                    buttonRect.localPosition = localPos;
                }
            }
        }

        private void MoveToBot() { 
            if (RichUnity.IsApple()) {
                var rect = gameObject.transform.parent.GetComponent<RectTransform>();

                if (rect.sizeDelta.y < BoundaryHeightValue) {
                    var buttonRect = gameObject.GetComponent<RectTransform>();
                    var localPos = buttonRect.localPosition;
                    localPos.y -= DeltaHeightChange;
                    buttonRect.localPosition = localPos;
                }
            }
        }

        /// <summary>
        /// Copies the same account id that OnEnable shows in userIdText.
        /// </summary>
        private void CopyUserId() {
            UniClipboard.SetText(AuthorizationManager.Instance.CurrentAccount.Id);
        }
    }
}
