/*
 * Daily gift contents as bit flags: Soft, Hard, MedKit and Chest each take one bit, and all
 * fifteen non-empty combinations of them are named.
 */
using System;

namespace ObvaRix.Mars.Models.DailyRewards
{
    [Flags]
    public enum GiftType
    {
        None = 0,
        Soft = 1 << 0,
        Hard = 1 << 1,
        SoftHard = Soft | Hard,
        MedKit = 1 << 2,
        MedKitSoft = MedKit | Soft,
        MedKitHard = MedKit | Hard,
        MedKitSoftHard = MedKit | Soft | Hard,
        Chest = 1 << 3,
        ChestSoft = Chest | Soft,
        ChestHard = Chest | Hard,
        ChestSoftHard = Chest | Soft | Hard,
        ChestMedkit = Chest | MedKit,
        ChestSoftMedkit = Chest | Soft | MedKit,
        ChestHardMedkit = Chest | Hard | MedKit,
        ChestSoftHardMedKit = Chest | Soft | Hard | MedKit,
        /// <summary>
        /// Wheel is 16, outside the 0 to 15 range covered by the other members.
        /// </summary>
        Wheel = 1<<4,
    }
}
