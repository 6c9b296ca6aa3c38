/*
 * Token kinds, with None at 0 and 30 other members numbered 1 to 30. Each other name starts with
 * one of six weapon categories, and each category has five members.
 */
namespace ObvaRix.Mars.Models.Meta
{
    public enum TokenType
    {
        None,
        PistolRevolver,
        PistolPM,
        PistolDE,
        ShotgunbreakAction,
        ShotgunsemiAuto,
        ShotgunsawOff,
        SmgUZI,
        SmgMP5,
        SmgTompson,
        AssaultRiflem16,
        AssaultRifleSCAR,
        AssaultRifleAK,
        SniperRifleScout,
        SniperRifleVSS,
        SniperRifleAWP,
        MachinegunMG42,
        MachinegunRPK,
        Machinegun50BMG,
        /// <summary>
        /// A second set of five per category begins here at 18, so one category's values are not
        /// contiguous.
        /// </summary>
        PistolGlock19,
        PistolLuger,
        ShotgunBoomstick,
        ShotgunFabarm12,
        SmgPP2000,
        SmgVector,
        AssaultRifleTKB408,
        AssaultRifleHCAR,
        SniperRifleVal,
        SniperRifleHK241,
        MachinegunLewis,
        MachinegunL86,
    }
}
