/*
 * Plays the splash screen's show and hide animation from a single instance kept across scene
 * loads. AnimateSplashScreen records the requested state as soon as it is called. The sound and
 * the animator change happen only when the returned observable is subscribed, and it then emits
 * once after 0.5 seconds. Asking for the state already requested emits at once without animating.
 */
using System;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements.SplashScreen
{
	public class SplashScreenBehaviour : MonoBehaviour
	{
		/// <summary>
		/// It is important that this string does not contain "Animator.False" and "Animator.True"
		/// because the Rider adds an additional "animator." part to them during the refactoring.
		/// </summary>
		private const string AnimatorShowKey = "IsShow";

		private const float AnimationTime = 0.5f;

		private static SplashScreenBehaviour instance;
		public static SplashScreenBehaviour Instance
		{
			get { return instance; }
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		[Header("Sounds")]
		private AudioClip audioClipIn;

		[SerializeField]
		private AudioClip audioClipOut;

		private AudioSource audioSource;

		private System.TimeSpan Delay
		{
			get { return TimeSpan.FromSeconds(AnimationTime); }
		}

		private bool nextVisibleState = false;

		private void Awake()
		{
			audioSource = GetComponent<AudioSource>();

			// A second copy removes only this component and leaves its GameObject; the existing
			// instance stays in use.
			if (null != instance && this != instance)
			{
				Destroy(this);
				return;
			}

			// Starts hidden, matching the initial false of nextVisibleState.
			animator.SetBool(AnimatorShowKey, false);
			instance = this;

			DontDestroyOnLoad(instance);
		}

		public IObservable<Unit> AnimateSplashScreen(bool isVisible)
		{
			IObservable<Unit> returnSelf = Observable.ReturnUnit();

			if (nextVisibleState != isVisible)
			{
				nextVisibleState = isVisible;

				returnSelf = Observable.Timer(Delay)
				                       .Select(x => Unit.Default)
				                       .DoOnSubscribe(() => RenderSplashScreen(isVisible));
			}

			return returnSelf;
		}

		public IObservable<T> AnimateSplashScreen<T>(bool isVisible, T result)
		{
			// Same timing as the other overload, but it emits the given value instead of Unit.
			return AnimateSplashScreen(isVisible).Select(x => result);
		}

		private void RenderSplashScreen(bool isShow)
		{
			SoundsManagerBehaviour.PlaySound(audioSource, isShow ? audioClipIn : audioClipOut, false);
			animator.SetBool(AnimatorShowKey, isShow);
		}
	}
}
