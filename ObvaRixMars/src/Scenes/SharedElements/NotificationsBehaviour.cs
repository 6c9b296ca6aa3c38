/*
 * Keeps local push notifications in step with the player's chest and reward state. Start
 * subscribes to box changes, and Prepare turns each new box list into target times stored in
 * PrefsStorage's NotifyState. When the app pauses, Schedule clears pending notifications and then
 * schedules box, reward, daily and retention notifications from that stored state and from the
 * static daily reward time. On resume every pending notification is cancelled and the badge is
 * reset. Scheduling and cancelling do nothing until the notification Manager reports Initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UTNotifications;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Util.WxLogger;
using static ObvaRix.Mars.Util.RichUnity;
using static ObvaRix.Mars.Util.RichNumber;

namespace ObvaRix.Mars.Scenes.SharedElements {
public class NotificationsBehaviour : MonoBehaviour {
	/// <summary>
	/// Base IDs for each notification kind. Scheduled IDs are 101–102 for rewards, 200–203 for
	/// retention, 300 for the box and 400–401 for the daily reward, so the kinds never share an ID.
	/// </summary>
	const int RewardNotifySuffix	= 100;
	const int RetentionNotifySuffix	= 200;
	const int BoxNotifySuffix		= 300;
	const int DailyNotifySuffix		= 400;

	/// <summary>
	/// Seconds subtracted from the box notification so it fires just before the chest opens.
	/// </summary>
	const int DelayBeforeBoxOpen = 1;

	static readonly TimeSpan FirstNotifyReward			= TimeSpan.FromDays (1);
	static readonly TimeSpan SecondNotifyReward			= TimeSpan.FromDays (2);
	/// <summary>
	/// Added to midnight, this gives 08:00, the earliest time of day for the daily reward
	/// notification.
	/// </summary>
	static readonly TimeSpan DelayNotifyRevardTimeLeft	= TimeSpan.FromHours (8);
	/// <summary>
	/// Times of day, 12:00 and 16:00, at which retention notifications fire.
	/// </summary>
	static readonly TimeSpan RetentionNotifyTime1		= TimeSpan.FromHours (12);
	static readonly TimeSpan RetentionNotifyTime2		= TimeSpan.FromHours (16);

	/// <summary>
	/// Target times saved as JSON under the given keys; null means no notification of that kind is
	/// due.
	/// </summary>
	public class NotificationsState : IJsonSerializable {
		[JsonProperty ("revard_notification")] public DateTime? RewardNotify { get; set; }
		[JsonProperty ("box_ready_notification")] public DateTime? BoxNotify { get; set; }
	}

	/// <summary>
	/// Local time when the daily reward becomes available, set by UpdateDailyRevardTime. While it
	/// holds the default value it is in the past, so no daily notification is scheduled.
	/// </summary>
	static DateTime dailyRevardTime;

	static DateTime MorningDaylyRevard {
		get {
			// Takes 08:00 on the day the reward is ready, but never a time before the ready time:
			// ready at 03:00 gives 08:00, and ready at 15:00 gives 15:00.
			var time = dailyRevardTime - dailyRevardTime.TimeOfDay + DelayNotifyRevardTimeLeft;
			return time > dailyRevardTime ? time : dailyRevardTime;
		}
	}

	[UsedImplicitly]
	void Awake () {
		Messages.Initialize (Locale.CurrentCultureInfo ());
		// Если отправлять запрос при инициализации на iOS без запроса доступа, то приложение зависнет.
		if (!IsApple () || PrefsStorage.Instance.SessionNumber > 1) Manager.Instance.Initialize ();
		// Kept across scene loads, so pause events still schedule notifications after the scene
		// changes.
		DontDestroyOnLoad (this);
	}

	[UsedImplicitly]
	void Start () {
		MetaData meta = MetaManager.Instance.MetaData;

		// Prepare runs on each change of the box list, and Err receives any error from the stream.
		meta.OnPropertyChanges (data => data.Boxes, data => data.Boxes)
			.Subscribe (Prepare, Err);
	}

	/// <summary>
	/// Pausing schedules everything from the stored state, and resuming removes it all again, so
	/// notifications only appear while the game is in the background.
	/// </summary>
	void OnApplicationPause (bool isPause) {
		if (isPause) Schedule ();
		else CancelAllNotifications ();
	}

	/// <summary>
	/// timeLeft is in milliseconds from now; for example, 3 600 000 puts the ready time one hour
	/// ahead.
	/// </summary>
	public static void UpdateDailyRevardTime (long timeLeft) {
		dailyRevardTime = DateTime.Now + TimeSpan.FromMilliseconds (timeLeft);
	}
	
	static void Schedule () {
		if (!Manager.Instance.Initialized) return;

		// Clears pending notifications first, so rescheduling from the stored state starts from an
		// empty queue.
		CancelAllNotifications ();
		ScheduleNotify ();
	}

	static void Prepare (IEnumerable<BoxDef> boxes) {
		// A null list is treated as empty, which clears both the box notification and the reward
		// time.
		boxes = boxes ?? new BoxDef [0];

		var arrayBoxes = boxes as BoxDef [] ?? boxes.ToArray ();
		NotificationsState state = PrefsStorage.Instance.NotifyState;

		BoxDef processingBox = arrayBoxes.FirstOrDefault (x => x.Status == BoxStatus.Processing);
		if (processingBox != null && processingBox.UnlockTimeLeft != null) {
			// The target is one second before unlock: with 60 000 ms left it becomes now + 59 s.
			TimeSpan delay = TimeSpan.FromMilliseconds (processingBox.UnlockTimeLeft.Value - 1000);
			state.BoxNotify = DateTime.Now + delay;
		}
		else {
			state.BoxNotify = null;
		}

		bool unlockedBox = arrayBoxes.Any (x => x.Status == BoxStatus.Unlock);
		// A reward time two days ahead is set only when an unlocked box first appears. It is kept
		// while unlocked boxes remain, so later box updates don't push it back, and it is cleared
		// once none are unlocked.
		if (unlockedBox && state.RewardNotify == null) {
			PrefsStorage.Instance.NotifyState.RewardNotify = DateTime.Now + SecondNotifyReward;
		}
		else if (!unlockedBox && state.RewardNotify != null) {
			PrefsStorage.Instance.NotifyState.RewardNotify = null;
		}

		PrefsStorage.Instance.NotifyState = state;
	}

	static void CancelAllNotifications () {
		if (!Manager.Instance.Initialized) return;

		Manager manager = Manager.Instance;
		manager.CancelAllNotifications ();
		manager.SetBadge (0);
	}

	static void ScheduleNotify () {
		if (!Manager.Instance.Initialized) return;

		NotificationsState state = PrefsStorage.Instance.NotifyState;

		ScheduleBoxNotify (state);
		ScheduleRewardNotify (state);

		ScheduleDaylyRewardNotify ();
		ScheduleRetentionNotify ();
	}

	static void ScheduleDaylyRewardNotify () {
		if (dailyRevardTime > DateTime.Now) {
			// Seconds until the morning reward time; a second notification with ID 401 follows
			// exactly one day later.
			int metricTime = RichNumber.ToInt ((MorningDaylyRevard - DateTime.Now).TotalSeconds);
			int morningNotifyTime = metricTime + RichNumber.ToInt (TimeSpan.FromDays (1).TotalSeconds);

			string title = @_.GetString ("The Last Stand");
			string message = @_.GetString ("Hey! Collect your daily reward!");

			Manager.Instance.ScheduleNotification (metricTime, title, message, DailyNotifySuffix, null, null, 1);
			Manager.Instance.ScheduleNotification (morningNotifyTime, title, message, DailyNotifySuffix + 1, null, null, 1);
		}
	}

	static void ScheduleBoxNotify (NotificationsState state) {
		// A null or past target schedules nothing.
		if ((state.BoxNotify ?? DateTime.Now) > DateTime.Now) {
			int time = RichNumber.ToInt (((state.BoxNotify ?? DateTime.Now) - DateTime.Now).TotalSeconds);
			// Fires one second early: with 59 s to the target it is scheduled in 58 s, and a
			// result of zero or less is dropped.
			time -= DelayBeforeBoxOpen;
			if (time > 0) {
				string title = @_.GetString ("The chest is almost open!");
				string message = @_.GetString ("Hurry up to collect the rewards!");
				Manager.Instance.ScheduleNotification (time, title, message, BoxNotifySuffix, null, null, 1);
			}
		}
	}

	static void ScheduleRewardNotify (NotificationsState state) {
		if ((state.RewardNotify ?? DateTime.Now) > DateTime.Now) {
            Manager manager = Manager.Instance;

			string title = @_.GetString ("The Last Stand");
        	string message = @_.GetString ("Get your reward!");

			// The first notification (ID 101) fires at the target itself. The second (ID 102)
			// fires one day earlier, but only if more than a day remains: with 47 h left they fire
			// in 47 h and in 23 h.
			var time = (state.RewardNotify ?? DateTime.Now) - DateTime.Now;
			int firstTimeNotify = RichNumber.ToInt (time.TotalSeconds);
			manager.ScheduleNotification (firstTimeNotify, title, message, RewardNotifySuffix + 1, null, null, 1);

			if (time > SecondNotifyReward - FirstNotifyReward) {
				int secondTimeNotify = RichNumber.ToInt ((time - (SecondNotifyReward - FirstNotifyReward)).TotalSeconds);
				manager.ScheduleNotification (secondTimeNotify, title, message, RewardNotifySuffix + 2, null, null, 1);
			}
		}
	}

	static void ScheduleRetentionNotify () {
        Manager manager = Manager.Instance;

		int uniqueID = RetentionNotifySuffix;
		string title = @_.GetString ("The Last Stand");

		TimeSpan currentTime = DateTime.Now.TimeOfDay;
		// Between 05:00 and 13:00 an extra notification is set for 16:00 today; for example, at
		// 09:00 it fires in 25 200 s with ID 200.
		if (currentTime >= TimeSpan.FromHours (5) && currentTime <= TimeSpan.FromHours (13)) {
			int timeToNextNotify = RichNumber.ToInt ((DateTime.Today + RetentionNotifyTime2 - DateTime.Now).TotalSeconds);
			string message = GenerateRetentionNotify ();
			manager.ScheduleNotification (timeToNextNotify, title, message, uniqueID);
			
			++uniqueID;
		}

		// Three more follow at 12:00 on each of the next three days, with IDs continuing from the
		// last one used.
		DateTime datetime = DateTime.Today + RetentionNotifyTime1 + TimeSpan.FromDays (1);
		for (var i = 0; i < 3; i++, uniqueID++, datetime += TimeSpan.FromDays (1)) {
			int timeToNextNotify = RichNumber.ToInt ((datetime - DateTime.Now).TotalSeconds);
			string message = GenerateRetentionNotify ();
			manager.ScheduleNotification (timeToNextNotify, title, message, uniqueID);
		}
	}

	static string GenerateRetentionNotify () {
		string [] messages =
		{
			@_.GetString ("Psst, hey. Wanna play a game?"),
			@_.GetString ("Astrologers proclaim the week of winners. You have to win!"),
			@_.GetString ("Wan't to taste a victory? Try to win!"),
			@_.GetString ("Get new rewards by crushing your enemies!")
		};

		// With int arguments, Random.Range excludes the upper bound, so any of the four messages
		// can be picked.
		return messages [UnityEngine.Random.Range (0, messages.Length)];
	}
}
}
