using UnityEngine;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
	/// <summary>
	/// The graphics quality the device had before the player first changed it, kept in PlayerPrefs,
	/// so that the reset button can go back to it.
	/// </summary>
	public static class DefaultSettingsBehaviour
	{
		private const string DefaultQualityKey = "DefaultQuality";

		/// <summary>
		/// Called before each change of the quality; only the first keeps the quality.
		/// </summary>
		public static void SetDefaultSettings()
		{
			if (!PlayerPrefs.HasKey(DefaultQualityKey))
			{
				PlayerPrefs.SetString(DefaultQualityKey, Quality.Current);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// The slider position of the default quality: 0 Fast, 1 Normal, 2 Improved.
		/// </summary>
		public static float GetDefaultQuality()
		{
			switch (PlayerPrefs.GetString(DefaultQualityKey, Quality.Current))
			{
				case Quality.Fast:
					return 0;
				case Quality.Improved:
					return 2;
				default:
					return 1;
			}
		}
	}
}
