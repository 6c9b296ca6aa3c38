/*
 * Sound identifiers for menu, interface, combat, footstep and purchase clips, with None at 0 and
 * members numbered in declaration order.
 */
namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
    public enum Sound
    {
        None,
        UpgradeDraft, // звук улучшения чертежа
        NewDraft, // звук получения нового чертежа
        OpenBox, // звук открытия ящика
        MenuBackground, // звук меню
        ButtonClick,
        LevelUp,
        AlarmClip,
        HitClip,
        HitKnifeClip,
        DeathClip,
        /// <summary>
        /// The four Geiger clips are separate members numbered 11 to 14.
        /// </summary>
        GeigerClip1,
        GeigerClip2,
        GeigerClip3,
        GeigerClip4,
        LootClip,
        DropLootClip,
        HealthClip,
        NoAmoClip,
        KnifeClip,
        PistolClip,
        AsmClip,
        ShotgunClip,
        RifleClip,
        MachinegunClip,
        ExplosionClip,
        /// <summary>
        /// The footstep clips take values 26 to 33: StepOne and StepTwo variants, plain and for
        /// house and bush.
        /// </summary>
        StepOneClip1,
        StepOneClip2,
        StepTwoClip1,
        StepTwoClip2,
        StepOneHouseClip,
        StepTwoHouseClip,
        StepOneBushClip,
        StepTwoBushClip,
        ThrowClip,
        SmgClip,
        DeathBulletClip,
        FinishAssemble,
        WinSound,
        LoseSound,
        LoadingBackground,
        BuyСlothes,
        Heartbeat,
        BuyMedkit,
        BuyMoney,
        BuyGems,
        CoreBackground,
        Spray,
        BombTimer,
        /// <summary>
        /// Notification is the last member, at 49. Appending new sounds after it leaves every
        /// earlier number unchanged.
        /// </summary>
        Notification,
    }
}
