/*
 * Counts a duration down in a Text, updating once per second, and signals the caller when the time
 * runs out. StartTimer first cancels any running countdown. It then returns a subject that fires
 * once and completes at the end, or, when no time is left, an observable that emits and completes
 * at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Async;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class TimerBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Text timerText;
		
		private IDisposable timer;
		private long timerTick;
		private Subject<Unit> timerEnd;

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, which fills in the
		/// text reference.
		/// </summary>
		private void Reset()
		{
			timerText = GetComponent<Text>();
		}

		public IObservable<Unit> StartTimer(long timeLeft, Func<long, string> formatTime)
		{
			ResetTimer();
			
			if (timeLeft > 0)
			{
				timerEnd = new Subject<Unit>();
				timerText.text = formatTime(timeLeft);
				
				timer = Observable
					.Repeat(Observable.Timer(TimeSpan.FromSeconds(1)))
					.SubscribeOnMainThread()
					.Subscribe(x => TimerTick(timeLeft, formatTime), WxLogger.Err)
					.AddTo(this);
			}
			
			return timeLeft > 0 ? timerEnd : Observable.Return(Unit.Default);
		}
		
		private void TimerTick(long timeLeft, Func<long, string> formatTime)
		{
			// Time is counted in units of 1000 per tick, so timeLeft is in milliseconds. With
			// 2500, the ticks leave 1500, then 500, then -500, which ends the timer on the third
			// second. A destroyed text also ends it early.
			var time = timeLeft - ++timerTick * 1000;
			if (time > 0 && null != timerText)
			{
				timerText.text = formatTime(time);
			}
			else
			{
				timerEnd.OnNext(Unit.Default);
				timerEnd.OnCompleted();
				ResetTimer();
			}
		}

		public void ResetTimer()
		{
			timerEnd.DisposeSafe();
			timer.DisposeSafe();
			timerTick = 0;
		}
	}
}
