/*
 * Holds the single-byte codes that tag each packet kind. The constants sit in numeric groups, with
 * gaps such as 6 to 8 and 25 to 31 between the groups. Every value here is distinct, so a new code
 * must avoid all existing ones and still fit in a byte (0 to 255).
 */
namespace ObvaRix.Mars.Engine.Models.Packets
{
    public static class Codes
    {
        public const byte Identity = 1;
        public const byte Position = 2;
        public const byte Rotation = 3;
        public const byte Orientation = 4;
        public const byte Confirm = 5;
        
        /// <summary>
        /// Take is 9, while the rest of this group runs from 16 to 24 with no gap.
        /// </summary>
        public const byte Take = 9;
        public const byte Drop = 16;
        public const byte Equip = 17;
        public const byte Consume = 18;
        public const byte Throw = 19;
        public const byte Trap = 20;
        public const byte Explode = 21;
        public const byte Assemble = 22;
        public const byte Spray = 23;
        public const byte Disarm = 24;

        public const byte ProjectilesBuffer = 32;
        public const byte Melee = 33;
        public const byte Squeeze = 34;

        public const byte FrameWrapper = 48;
        public const byte HiveResults = 49;
        
        public const byte StartTrigger = 80;
        public const byte EndTrigger = 81;
        public const byte StageTrigger = 82;
        public const byte WaveTrigger = 83;
        public const byte DeathTrigger = 84;
        public const byte KillTrigger = 85;
        public const byte ThrowTrigger = 86;
        public const byte ExplodeTrigger = 87;
        public const byte ConsumeTrigger = 88;
        public const byte AssembleTrigger = 89;
        
        public const byte ProjectileTrigger = 96;
        public const byte NoclipTrigger = 97;
        /// <summary>
        /// 98 is unused, so TakeTrigger is 99 rather than directly following NoclipTrigger.
        /// </summary>
        public const byte TakeTrigger = 99;
        public const byte SprayTrigger = 100;
        public const byte TrapTrigger = 101;
        public const byte DisarmTrigger = 102;
    }
}
