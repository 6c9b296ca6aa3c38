/*
 * Reloads the root scene and starts a new prefs session when the app comes back from a pause that
 * lasted longer than maxIdleSeconds.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Storage;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements.Restarting
{
	public class RestartAppBehaviour : MonoBehaviour
	{
		[SerializeField]
		private int maxIdleSeconds = 120;
		
		private DateTime? lastActiveTime;
		
		private void OnApplicationPause(bool isPause)
		{
			if (!isPause)
			{
				RestartAppIfNeeded();
			}

			// The time is stamped on both pause and resume, after the check. For example, pausing
			// at t=0 and resuming at t=150 gives 150 > 120, which restarts the app.
			lastActiveTime = DateTime.Now;
		}

		private void RestartAppIfNeeded()
		{
			if (lastActiveTime.HasValue && (DateTime.Now - lastActiveTime.Value).TotalSeconds > maxIdleSeconds)
			{
				NavigationManager.Instance.LoadScene(WxScene.Root, null, true, true);
				PrefsStorage.Instance.NextSession();
			}
		}
	}
}
