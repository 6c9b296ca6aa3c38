/*
 * Fills the menu scene's fixed labels with display strings once, when the scene starts. Each label
 * is a `Text` component wired in the Unity inspector. The wiring is grouped by screen: titles,
 * main, collection, shop, settings, card info, popups, leaderboard, starter pack, daily reward,
 * wheel, friends and co-op. `Start` passes an English key string to the `GetString` extension and
 * usually upper-cases the result before assigning it. The component has no other state or methods,
 * so every label it owns is written once and never refreshed from here.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu {
    /// <summary>
    /// Every `Text` field below is dereferenced in `Start` without a null check, except
    /// `actionsFilterText`, so each must be assigned in the inspector. An unassigned one throws a
    /// `NullReferenceException` that stops `Start` at that line, and every label after it keeps its
    /// prefab text.
    /// </summary>
    public class UiTextBehaviour: MonoBehaviour {
        // TITLES
        [Header ("Titles")]
        [SerializeField]
        Text customizeTitleText = null;
        [SerializeField]
        Text collectionTitleText = null;
        [SerializeField]
        Text shopTitleText = null;
        [SerializeField]
        Text settingsTitleText = null;
        [SerializeField]
        Text profileTitleText = null;
        [SerializeField]
        Text levelUpTitleText = null;
        [SerializeField]
        Text leaderboardTitleText = null;
        [SerializeField]
        Text tutorialTitleText = null;

        // MAIN
        [Header ("Main")]
        [SerializeField]
        Text soloModeText = null;
        [SerializeField]
        Text duoModeText = null;
        [SerializeField]
        Text playText = null;
        [SerializeField]
        Text tapToCustomizeText = null;

        // COLLECTION
        [Header ("Collection")]
        [SerializeField]
        Text firstAndKitText = null;
        [SerializeField]
        Text youHaveKitText = null;
        [SerializeField]
        Text cardsAllText = null;
        [SerializeField]
        Text collectionLevelTitleText = null;
        [SerializeField]
        Text collectionLevelInfoText = null;

        // SHOP
        [Header ("Shop")]
        [SerializeField]
        Text specialNameText = null;
        [SerializeField]
        Text goldNameText = null;
        [SerializeField]
        Text moneyNameText = null;
        [SerializeField]
        Text chestsNameText = null;
        [SerializeField]
        Text suppliesNameText = null;
        [SerializeField]
        Text goldFilterText = null;
        [SerializeField]
        Text moneyFilterText = null;
        [SerializeField]
        Text chestsFilterText = null;
        [SerializeField]
        Text suppliesFilterText = null;
        /// <summary>
        /// This is the only single label that `Start` checks for null, so it may be left unassigned
        /// on screens that lack a "Special" filter.
        /// </summary>
        [SerializeField]
        Text actionsFilterText = null;

        // SETTINGS
        [Header ("Settings")]
        [SerializeField]
        Text accountTitleText = null;
        [SerializeField]
        Text gameTitleText = null;
        [SerializeField]
        Text controlsTitleText = null;
        [SerializeField]
        Text effectsText = null;
        [SerializeField]
        Text musicText = null;
        [SerializeField]
        Text fastSettingText = null;
        [SerializeField]
        Text normalSettingText = null;
        [SerializeField]
        Text improvedSettingText = null;
        [SerializeField]
        Text autoSettingText = null;
        [SerializeField]
        Text fixedJoystickText = null;
        [SerializeField]
        Text fixedJoystickNoticeText = null;
        [SerializeField]
        Text sensitivityJoystickText = null;
        [SerializeField]
        Text sensitivitySlowText = null;
        [SerializeField]
        Text sensitivityFastText = null;
        [SerializeField]
        Text termsOfUseText = null;
        [SerializeField]
        Text privacyPolicyText = null;
        [SerializeField]
        Text graphicQuality = null;

        // CARD INFO
        [Header ("Card Info")]
        [SerializeField]
        Text unavailableText = null;
        [SerializeField]
        Text weaponStatsText = null;
        [SerializeField]
        Text classText = null;
        [SerializeField]
        Text damageText = null;
        [SerializeField]
        Text rateOfFireText = null;
        [SerializeField]
        Text accuracyText = null;
        [SerializeField]
        Text rangeText = null;
        [SerializeField]
        Text handlingText = null;
        /// <summary>
        /// Every element gets the same upgrade caption. The array itself and each element must be
        /// non-null, because `Start` walks the whole array without checks.
        /// </summary>
        [SerializeField]
        Text[] upgradeText = null;
        [SerializeField]
        Text notEnoughCardsText = null;
        [SerializeField]
        Text craftCostText = null;

        // LEVEL UP
        [Header ("Level Up")]
        [SerializeField]
        Text reachedLevel = null;
        [SerializeField]
        Text rewardsText = null;
        [SerializeField]
        Text continueButtonText = null;

        // NEED MORE CURRENCY POPUP
        [Header ("Need More Currency Popup")]
        [SerializeField]
        Text needMoreCurrencyPopupTitleText = null;
        [SerializeField]
        Text needMoreCurrencyPopupBodyText = null;
        [SerializeField]
        Text needMoreCurrencyPopupButtonText = null;

        // SKIP TIME POPUP
        [Header ("Skip time Popup")]
        [SerializeField]
        Text skipPopupTitle = null;
        [SerializeField]
        Text skipOpenNowButtonText = null;
        [SerializeField]
        Text skipTimeButtonText = null;

        // BUY BOX POPUP
        [Header ("Buy Box Popup")]
        [SerializeField]
        Text buyBoxBucksText = null;
        [SerializeField]
        Text buyBoxBlueprintsText = null;
        [SerializeField]
        Text buyBoxContaintsText = null;
        [SerializeField]
        Text buyBoxUncommonText = null;
        [SerializeField]
        Text buyBoxRareText = null;

        // OPEN BOX
        [Header ("Open Box")]
        [SerializeField]
        Text wactchAdText = null;
        [SerializeField]
        Text freeCardText = null;
        [SerializeField]
        Text tapToOpenText = null;
        [SerializeField]
        Text tapToNextCardText = null;
        [SerializeField]
        Text tapToCloseText = null;
        [SerializeField]
        Text skipAllText = null;

        // LEADERBOARD
        [Header ("Leaderboard")]
        [SerializeField]
        Text worldText = null;
        [SerializeField]
        Text countryText = null;
        [SerializeField]
        Text weeklyText = null;
        [SerializeField]
        Text ratingText = null;
        [SerializeField]
        Text nameText = null;
        [SerializeField]
        Text levelText = null;
        [SerializeField]
        Text statisticText = null;

        // STARTER PACK
        [Header ("Starter Pack")]
        [SerializeField]
        Text spBannerTitleText = null;
        [SerializeField]
        Text spLayoutTitleText = null;
        [SerializeField]
        Text spLayoutInfoText = null;
        [SerializeField]
        Text spIncludesText = null;
        [SerializeField]
        Text spChestText = null;
        [SerializeField]
        Text spMedpacksText = null;
        [SerializeField]
        Text spShirtText = null;
        [SerializeField]
        Text enterNameText = null;

        // DAILY REWARD
        [Header ("Daily Reward")]
        [SerializeField]
        Text dailyRewardsTitleText = null;
        [SerializeField]
        Text dailyRewardsInfo1Text = null;
        [SerializeField]
        Text dailyRewardsInfo2Text = null;
        /// <summary>
        /// `Start` indexes elements 0 to 6 directly, so this array needs at least seven non-null
        /// entries. Fewer throw `IndexOutOfRangeException`, and any entries past the seventh are
        /// left untouched.
        /// </summary>
        [SerializeField]
        Text[] daysText = null;
        [SerializeField]
        Text dailyRewardsTapToCloseText = null;
        [SerializeField]
        Text getInGameText = null;

        // STARTER PACK
        [Header ("Starter Pack")]
        [SerializeField]
        Text starterPackTitleText = null;
        [SerializeField]
        Text starterPackNoticeText = null;
        [SerializeField]
        Text starterPackShirtText = null;
        [SerializeField]
        Text starterPackMedkitText = null;
        [SerializeField]
        Text starterPackChestTitleText = null;
        [SerializeField]
        Text starterPackChestInfo1Text = null;
        [SerializeField]
        Text starterPackChestInfo2Text = null;
        [SerializeField]
        Text starterPackValueText = null;
        [SerializeField]
        Text starterPackTimerText = null;

        // WHEEL
        [Header ("Wheel")]
        [SerializeField]
        Text wheelTitle = null;
        [SerializeField]
        Text wheelYouWon = null;
        [SerializeField]
        Text wheelSpinAgain = null;
        /// <summary>
        /// Each element receives the same "get reward" caption, so the array may hold any number of
        /// buttons, including zero. It must not be null, and none of its elements may be null.
        /// </summary>
        [SerializeField]
        Text[] wheelGetRewardTexts = null;

        // FRIENDS

        // RejectInvitePopup
        [Header ("Friends")]
        [Header ("RejectInvitePopup")]
        [SerializeField]
        Text friendInviteTitleText = null;
        [SerializeField]
        Text friendOkayButtonText = null;

        // RequestPopup
        [Header ("RequestPopup")]
        [SerializeField]
        Text friendNewInviteTitleText = null;
        [SerializeField]
        Text friendNopeButtonText = null;
        [SerializeField]
        Text friendSureButtonText = null;

        // AddFriendPopupLayout
        [Header ("AddFriendPopupLayout")]
        [SerializeField]
        Text friendNewTitleText = null;
        [SerializeField]
        Text friendAddButtonText = null;
        [SerializeField]
        Text friendAddOkayButtonText = null;
        [SerializeField]
        Text friendAddRetryButtonText = null;
        [SerializeField]
        Text friendCodeText = null;
        [SerializeField]
        Text friendEnterCodePlaceholderText = null;
        [SerializeField]
        Text notEnoughCharactersText = null;

        // FriendsListLayoutPrefab
        [Header ("FriendsListLayoutPrefab")]
        [SerializeField]
        Text friendAddNewFriendText = null;
        [SerializeField]
        Text friendTitleViewText = null;
        [SerializeField]
        Text friendColumNameText = null;
        [SerializeField]
        Text friendColumLevelText = null;
        [SerializeField]
        Text friendColumRatingText = null;
        [SerializeField]
        Text friendColumActionText = null;
        [SerializeField]
        Text cancelInviteToPartyText = null;

        // Coop Mode
        [Header ("Coop Mode")]
        [SerializeField]
        Text coopModeTitleText = null;
        [SerializeField]
        Text coopModeBodyText = null;
        [SerializeField]
        Text coopModeRandomText = null;
        [SerializeField]
        Text coopModeFriendText = null;
        [SerializeField]
        Text gotItText = null;
        [SerializeField]
        Text moveTutorialText = null;
        [SerializeField]
        Text shootTutorialText = null;
        [SerializeField]
        Text lootTutorialText = null;
        [SerializeField]
        Text craftTutorialText = null;

        /// <summary>
        /// Unity calls `Start` once, before the first frame update of an enabled component. The
        /// assignments run top to bottom, so a failure partway leaves every later group unset. Most
        /// keys go through `GetString` and then `ToUpper()`, which applies the current culture's
        /// casing rules. Lines without `ToUpper()` keep mixed case on purpose: those are the longer
        /// sentence-style bodies and notices.
        /// </summary>
        void Start () 
        {
            // Screen titles come first; `collectionTitleText` is driven by the "Armory" key, not
            // by a key named after its field.
            customizeTitleText.text = "Customization".GetString ().ToUpper ();
            collectionTitleText.text = "Armory".GetString ().ToUpper ();
            shopTitleText.text = "Shop".GetString ().ToUpper ();
            settingsTitleText.text = "Settings".GetString ().ToUpper ();
            profileTitleText.text = "Profile".GetString ().ToUpper ();
            levelUpTitleText.text = "Level Up".GetString ().ToUpper ();
            leaderboardTitleText.text = "Leaderboard".GetString ().ToUpper ();
            tutorialTitleText.text = "Tutorial".GetString ().ToUpper ();

            // MAIN
            playText.text = "Play".GetString ().ToUpper ();
            // The solo and duo mode labels are set after the play and customize labels. None of
            // these four depends on another, so their order carries no meaning.
            tapToCustomizeText.text = "Tap to customize".GetString ().ToUpper ();
            soloModeText.text = "Solo".GetString ().ToUpper ();
            duoModeText.text = "Duo".GetString ().ToUpper ();

            // COLLECTION
            firstAndKitText.text = "First aid kit".GetString ().ToUpper ();
            youHaveKitText.text = "You have".GetString ().ToUpper ();
            cardsAllText.text = "All".GetString ().ToUpper ();
            collectionLevelTitleText.text = "Collection level".GetString ().ToUpper ();
            // This long explanatory body keeps mixed case, as do the other paragraph-length texts
            // in this method.
            collectionLevelInfoText.text = "Aquire more blueprints to raise your collection's level. Gain access to more blueprints with each collection's level".GetString ();

            // SHOP
            specialNameText.text = specialNameText.text = spLayoutInfoText.text = "Limited time offer".GetString ().ToUpper ();
            // Each shop category's section name and its filter tab share one looked-up string. For
            // example, `goldNameText` and `goldFilterText` both receive the upper-cased result for
            // "Gold".
            goldNameText.text = goldFilterText.text = "Gold".GetString ().ToUpper ();
            moneyNameText.text = moneyFilterText.text = "Money".GetString ().ToUpper ();
            chestsNameText.text = chestsFilterText.text = "Chests".GetString ().ToUpper ();
            // The supplies labels use the "Consumables" key; the field names do not match the
            // shown text.
            suppliesNameText.text = suppliesFilterText.text = "Consumables".GetString ().ToUpper ();
            if (null != actionsFilterText) {
                actionsFilterText.text = "Special".GetString ().ToUpper ();
            }

            // SETTINGS
            accountTitleText.text = "Account".GetString ().ToUpper ();
            gameTitleText.text = "Game".GetString ().ToUpper ();
            controlsTitleText.text = "Controls".GetString ().ToUpper ();
            // `autoSettingText` is filled from the "Defaults" key, not a key called "Auto".
            autoSettingText.text = "Defaults".GetString ().ToUpper ();
            effectsText.text = "Effects".GetString ().ToUpper ();
            musicText.text = "Music".GetString ().ToUpper ();
            fastSettingText.text = "Fast".GetString ().ToUpper ();
            normalSettingText.text = "Normal".GetString ().ToUpper ();
            improvedSettingText.text = "Improved".GetString ().ToUpper ();
          
            // The "Fast" key is looked up twice, for a graphics option and a joystick speed, so
            // both labels always read the same.
            fixedJoystickText.text = "Fixed joystick".GetString ().ToUpper ();
            sensitivityJoystickText.text = "Joystick sensitivity".GetString ().ToUpper ();
            sensitivitySlowText.text = "Slow".GetString ().ToUpper ();
            sensitivityFastText.text = "Fast".GetString ().ToUpper ();
            // This notice stays mixed case, unlike the setting names around it.
            fixedJoystickNoticeText.text = "Enable to fix joystick positions".GetString ();
            
            termsOfUseText.text = "Terms of use".GetString ().ToUpper ();
            privacyPolicyText.text = "Privacy policy".GetString ().ToUpper ();
            graphicQuality.text = "Graphic quality".GetString ().ToUpper ();

            // CARD INFO
            weaponStatsText.text = "Weapon Stats".GetString ().ToUpper ();
            classText.text = "Class".GetString ().ToUpper ();
            damageText.text = "Damage".GetString ().ToUpper ();
            rateOfFireText.text = "Rate of fire".GetString ().ToUpper ();
            accuracyText.text = "Accuracy".GetString ().ToUpper ();
            rangeText.text = "Range".GetString ().ToUpper ();
            // `handlingText` shows the "Battle speed" key; the stat label differs from the field
            // name.
            handlingText.text = "Battle speed".GetString ().ToUpper ();
            craftCostText.text = "Craft cost".GetString ().ToUpper ();

            // The lookup and upper-casing run once per element rather than once for the loop. The
            // result is identical for each pass.
            foreach (var element in upgradeText) {
                element.text = "Upgrade".GetString ().ToUpper ();
            }

            notEnoughCardsText.text = "Not enough blueprints".GetString ().ToUpper ();

            // LEVEL UP
            reachedLevel.text = "You have reached".GetString ().ToUpper ();
            rewardsText.text = "Rewards".GetString ().ToUpper ();
            continueButtonText.text = "Continue".GetString ().ToUpper ();

            // NEED MORE CURRENCY POPUP
            needMoreCurrencyPopupTitleText.text = "Not enough".GetString ().ToUpper ();
            // Unlike the other sentence-style texts, this question is upper-cased along with its
            // title and button.
            needMoreCurrencyPopupBodyText.text = "Do you want to purchase more?".GetString ().ToUpper ();
            needMoreCurrencyPopupButtonText.text = "Go to shop".GetString ().ToUpper ();

            // CARD INFO
            unavailableText.text = "You can recieve this blueprint by finding it in a supply crate".GetString ();

            // SKIP TIME POPUP
            skipPopupTitle.text = "Do you want skip time?".GetString ().ToUpper ();
            skipOpenNowButtonText.text = "Open now".GetString ().ToUpper ();
            // Only "Min" is looked up; the "-30 " prefix is concatenated as a literal, so it
            // appears in every language. For example, a lookup returning "Min" yields "-30 MIN".
            skipTimeButtonText.text = "-30 " + "Min".GetString ().ToUpper ();

            // BUY BOX POPUP
            buyBoxBucksText.text = "Bucks".GetString ().ToUpper ();
            buyBoxBlueprintsText.text = "Blueprints total".GetString ().ToUpper ();
            buyBoxContaintsText.text = "Contains at least".GetString ().ToUpper ();
            buyBoxUncommonText.text = "Uncommon".GetString ().ToUpper ();
            buyBoxRareText.text = "Rare".GetString ().ToUpper ();

            // OPEN BOX
            wactchAdText.text = "Watch ads".GetString ().ToUpper ();
            // The text combines two looked-up strings with a newline and a Unity rich-text color
            // tag. It renders only if rich text is enabled on the `Text` component. The second
            // word is colored; the first is not. For example, lookups returning "Get" and "Free
            // cards" produce `GET\n<color='#ffd200'>FREE CARDS</color>`.
            freeCardText.text = "Get".GetString ().ToUpper () + "\n<color='#ffd200'>" + "Free cards".GetString ().ToUpper () + "</color>";
            tapToOpenText.text = "Tap chest to open".GetString ().ToUpper ();
            tapToNextCardText.text = "Tap to show next card".GetString ().ToUpper ();
            tapToCloseText.text = "Tap to close".GetString ().ToUpper ();
            skipAllText.text = "Skip all".GetString ().ToUpper ();

            // LEADERBOARD
            worldText.text = "World".GetString ().ToUpper ();
            countryText.text = "Country".GetString ().ToUpper ();
            weeklyText.text = "Weekly".GetString ().ToUpper ();
            // The leaderboard column fields do not match their keys. `ratingText` shows the
            // "Place" key, and `statisticText` below shows the "Rating" key.
            ratingText.text = "Place".GetString ().ToUpper ();
            nameText.text = "Nickname".GetString ().ToUpper ();
            levelText.text = "Level".GetString ().ToUpper ();
            statisticText.text = "Rating".GetString ().ToUpper ();

            // STARTER PACK
            spBannerTitleText.text = spLayoutTitleText.text = "Starter pack".GetString ().ToUpper ();
            // The trailing colon is appended after lookup and upper-casing, so translations should
            // not include their own colon.
            spIncludesText.text = "Includes".GetString ().ToUpper () + ":";
            spChestText.text = "Veteran's box".GetString ().ToUpper ();
            // The quantity "50 " is a literal prefix outside the lookup, so changing the pack's
            // medpack count means editing this line.
            spMedpacksText.text = "50 " + "Medpacks".GetString ().ToUpper ();
            spShirtText.text = "Exclusive t-shirt".GetString ().ToUpper ();
            enterNameText.text = "Enter name".GetString ().ToUpper ();

            // DAILY REWARD
            dailyRewardsTitleText.text = "Daily rewards".GetString ().ToUpper ();
            dailyRewardsInfo1Text.text = "Log in every day".GetString ().ToUpper ();
            dailyRewardsInfo2Text.text = "And get rewards".GetString ().ToUpper ();
            
            dailyRewardsTapToCloseText.text = "Tap to close".GetString ().ToUpper ();
            // The bound is a fixed 7 rather than `daysText.Length`. The day number is appended as
            // `i + 1` after a space, outside the lookup. For example, `i = 0` with a lookup
            // returning "Day" gives "DAY 1", and `i = 6` gives "DAY 7".
            for (int i = 0; i < 7; i++) {
                daysText[i].text = "Day".GetString ().ToUpper () + " " + (i + 1);
            }

            // This label is set after the day loop, so a `daysText` array shorter than seven
            // leaves it unset.
            getInGameText.text = "Get in game".GetString ().ToUpper ();

            // STARTER PACK
            starterPackTitleText.text = "Starter pack".GetString ().ToUpper ();
            starterPackNoticeText.text = "Exclusive one time offer".GetString ().ToUpper ();
            starterPackShirtText.text = "Exclusive t-shirt".GetString ().ToUpper ();
            // This medkit label has no numeric prefix, unlike `spMedpacksText` earlier.
            starterPackMedkitText.text = "Medpacks".GetString ().ToUpper ();
            starterPackChestTitleText.text = "Сhest".GetString ().ToUpper ();
            // The "Contains at least" key is shared with `buyBoxContaintsText`, so both screens
            // change together.
            starterPackChestInfo1Text.text = "Contains at least".GetString ().ToUpper ();
            // The count "10" is part of the key here, unlike the "50 " and "-30 " prefixes. Any
            // translation of this key therefore carries its own number.
            starterPackChestInfo2Text.text = "10 rare cards".GetString ().ToUpper ();
            starterPackValueText.text = "Value".GetString ().ToUpper ();
            // As with the includes label, the colon is appended after upper-casing.
            starterPackTimerText.text = "Offer ends in".GetString ().ToUpper () + ":";

            // WHEEL
            wheelTitle.text = "Spin the wheel".GetString ().ToUpper ();
            wheelYouWon.text = "You won".GetString ().ToUpper ();
            wheelSpinAgain.text = "Spin again".GetString ().ToUpper ();
            // An empty `wheelGetRewardTexts` array simply skips this loop; the wheel section has
            // no further dependencies.
            foreach (var element in wheelGetRewardTexts) {
                element.text = "Get reward".GetString ().ToUpper ();
            }

            // FRIENDS

            // RejectInvitePopup
            friendInviteTitleText.text = "Invite friend".GetString ().ToUpper ();
            friendOkayButtonText.text = "Okay".GetString ().ToUpper ();

            // RequestPopup
            friendNewInviteTitleText.text = "Add new friend".GetString ().ToUpper ();
            friendNopeButtonText.text = "Nope".GetString ().ToUpper ();
            friendSureButtonText.text = "Sure".GetString ().ToUpper ();

            // AddFriendPopupLayout
            friendNewTitleText.text = "Add new friend".GetString ().ToUpper ();
            friendAddButtonText.text = "Invite".GetString ().ToUpper ();
            friendAddOkayButtonText.text = "Okay".GetString ().ToUpper ();
            friendAddRetryButtonText.text = "Retry".GetString ().ToUpper ();
            friendCodeText.text = "Friend code".GetString ().ToUpper ();
            // Although this is placeholder text, it is upper-cased like the buttons, so any
            // friend-code hint in the translation is shown in capitals.
            friendEnterCodePlaceholderText.text = "Enter friend code...".GetString ().ToUpper ();
            // This validation message stays mixed case.
            notEnoughCharactersText.text = "You have entered not enough characters".GetString ();

            // FriendsListLayoutPrefab
            friendAddNewFriendText.text = "Add new friend".GetString ().ToUpper ();
            friendTitleViewText.text = "Friends".GetString ().ToUpper ();
            friendColumNameText.text = "Name".GetString ().ToUpper ();
            friendColumLevelText.text = "Level".GetString ().ToUpper ();
            friendColumRatingText.text = "Rating".GetString ().ToUpper ();
            friendColumActionText.text = "Actions".GetString ().ToUpper ();
            // The cancel-invite label closes the friends list group.
            cancelInviteToPartyText.text = "Cancel".GetString ().ToUpper ();            

            // Coop Mode
            coopModeTitleText.text = "Choose a partner".GetString ().ToUpper ();
            // The body sentence stays mixed case, like the other explanatory texts.
            coopModeBodyText.text = "Choose who you want to play with".GetString ();
            coopModeRandomText.text = "Random".GetString ().ToUpper ();
            coopModeFriendText.text = "Friend".GetString ().ToUpper ();
            gotItText.text = "Got it".GetString ().ToUpper ();
            // The tutorial captions are grouped under co-op mode in the field layout. They are the
            // last assignments, so any earlier unassigned field leaves them unset.
            moveTutorialText.text = "Move".GetString ().ToUpper ();
            shootTutorialText.text = "Shoot".GetString ().ToUpper ();
            lootTutorialText.text = "Find items".GetString ().ToUpper ();
            craftTutorialText.text = "Craft new weapons".GetString ().ToUpper ();
        }
    }
}
