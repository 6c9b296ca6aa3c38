/*
 * Maps a weapon type string to its shot sound using exact, case-sensitive matches. Unknown or null
 * types fall back to the pistol sound, so None is never returned.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
	public static class SoundExtensions
	{
		public static Sound GetShootSound(string type)
		{
			var returnSound = Sound.None;
			switch (type)
			{
				case "pistol": returnSound = Sound.PistolClip; 
					break;
				case "asm": returnSound = Sound.AsmClip; 
					break;
				case "shotgun": returnSound = Sound.ShotgunClip; 
					break;
				case "machine-gun": returnSound = Sound.MachinegunClip; 
					break;
				case "sniper-rifle": returnSound = Sound.RifleClip; 
					break;
				case "smg":
					returnSound = Sound.SmgClip;
					break;
				default:
					returnSound = Sound.PistolClip;
					break;
			}

			return returnSound;
		}
	}
}
