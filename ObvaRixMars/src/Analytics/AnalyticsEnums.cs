/*
 * Declares three plain enumerations for analytics: AnalyticDataNames names data values,
 * AnalyticEvents names event kinds and includes None, and SingleAnalyticEvents names another set
 * of events. No member sets an explicit number. Each member's number is therefore its position in
 * declaration order, starting at 0.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Analytics
{
    /// <summary>
    /// Values run from 0 (SessionNumber) to 69 (AdditionalData). LockFps is 49 and follows
    /// LeaderboardPosition (48) directly, because the blank line does not affect numbering. Adding
    /// or moving a member changes the number of every member after it.
    /// </summary>
    public enum AnalyticDataNames
    {
        SessionNumber,
        BoxType,
        PowerLevel,
        PurchaseId,
        BlueprinId,
        KilledBlueprinId,
        InHandBlueprinId,
        GameCount,
        AccauntId,
        AccauntType,
        ReceivedPoints,
        Level,
        Experience,
        NicknameChangeCount,
        NewNickname,
        OldNickname,
        PowerPoints,
        AssembleCount,
        MedKinCount,
        BoxCount,
        BlueprintCount,
        CountGameSave,
        HardCount,
        Health,
        NextBoxType,
        RceivedPoints,
        SoftCount,
        VictoryPoints,
        Rating,
        Killer,
        Body,
        AudioEffects,
        Head,
        Legs,
        NewItems,
        SlotsIds,
        Sound,
        Effects,
        UserName,
        Blueprints,
        CountFinishedGame,
        ErrorMessage,
        Place,
        HiveId,
        RewardResultsLevelUp,
        GraphicQuality,
        MemorySize,
        LeaderboardType,
        LeaderboardPosition,
        
        LockFps,
        ShadowsEnabled,
        AdCountViewed,
        AdPlace,
        AdCountStart,
        AwerageFps,
        ProcessorCount,
        ProcessorFrequency,
        PropsLevel,
        DailyRewardDay,
        DailyReward,
        SpinWheel,
        SoftWheel,
        HardWheel,
        QuestReward,
        CountSpawnedBoxes,
        SettingsCountCardForNextLevel,
        SettingsCountSoftForNextLevel,
        UsingInSlot,
        MatchMode,
        AdditionalData
    }

    /// <summary>
    /// None is 0, so an unset field of this type reads as None. The other members run from 1
    /// (GetSoft) to 28 (SpawnBox).
    /// </summary>
    public enum AnalyticEvents
    {
        None,
        GetSoft,
        GetSoftFromBattle,
        GetSoftFromBox,
        GetSoftFromLevelUp,
        GetSoftFromShop,
        GetHard,
        GetHardFromShop,
        GetHardFromLevelup,
        GetExperience,
        MadePurchases,
        SpendSoft,
        SpendSoftOnUpgrade,
        SpendHard,
        SpendHardOnPurchase,
        SpendHardOnChangeNick,
        SpendHardOnSkipTime,
        AdCountStartedWatching,
        AdCountViewed,
        GetBlueprint,
        FinishedGameResult,
        Error,
        AdditionalCardByAd,
        FacebookAccount,
        GetDailyReward,
        GetWheelDailyReward,
        GetRewardFromQuest,
        WheelSpinDailyReward,
        SpawnBox
    }

    /// <summary>
    /// This enum has no None member, so its default value 0 is InitialisedApp. Members run from 0
    /// to 18 (CloseTutorial).
    /// </summary>
    public enum SingleAnalyticEvents
    {
        InitialisedApp,
        OpenLoadingScene,
        OpenMenu,
        StartGame,
        EndGame,
        OpenBox,
        OpenCollections,
        ChangeSlots,
        UpgradeBlueprints,
        OpenShop,
        OpenSettingsPopup,
        LimitedChangeNickname,
        SkipTimeByHard,
        SkipTimeByAd,
        ChangeGraphicQuality,
        CloseSettingsPopup,
        OpenLeaderboard,
        ShowTutorial,
        CloseTutorial
    }
}
