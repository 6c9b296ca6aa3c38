/*
 * Shows the 3D model for one box type and plays its open and close animations through an Animator
 * bool. Fixed-length timers, not animation events, mark when each animation ends. SelectedBoxType
 * must run first to set the current box; OpenBox and CloseBox do nothing until then, or while a
 * timer is pending. Only one timer exists at a time, and IsAnimating reports it so callers can
 * ignore input during an animation.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
	public class BoxModelSelectingBehaviour : MonoBehaviour
	{
		[Serializable]
		private class BoxObj
		{
			[SerializeField] public BoxType BoxType;
			[SerializeField] public GameObject[] BoxObjects;
			[SerializeField] public Animator BoxAnimator;
		}

		private const string AnimationFlag = "isOpen";
		/// <summary>
		/// Timer lengths in seconds for the open and close animations; the callbacks fire after
		/// these fixed times whatever the clips' real lengths are.
		/// </summary>
		private const float DurationOpenAnimation = 1.4932000637054443f;
		private const float DurationCloseAnimation = 0.37329998612403870f;

		private readonly TimeSpan openAlimationSpan = TimeSpan.FromSeconds(DurationOpenAnimation);
		private readonly TimeSpan closeAlimationSpan = TimeSpan.FromSeconds(DurationCloseAnimation);

		[SerializeField] private BoxObj[] boxObjects;
		[SerializeField] private GameObject openEffectObject;

		private BoxObj currentBox;

		private IDisposable animateObserver;
		public bool IsAnimating => animateObserver != null;

		public void SelectedBoxType(BoxType boxType)
		{
			DisableAllBoxes();
			// Special has no entry of its own and reuses the Bronze model; First throws if
			// boxObjects has no entry for the resulting type.
			var type = boxType == BoxType.Special ? BoxType.Bronze : boxType;
			currentBox = boxObjects.First(x => x.BoxType == type);
			foreach (var box in currentBox.BoxObjects)
			{
				box.SetActive(true);
			}
			
			foreach (var clip in currentBox.BoxAnimator.GetCurrentAnimatorClipInfo(0))
			{
				WxLogger.Warn(clip.clip.name);
			}
		}

		public void OpenBox(Action opened)
		{
			if (!IsAnimating && currentBox != null)
			{
				currentBox.BoxAnimator.SetBool(AnimationFlag, true);
				animateObserver = Observable.Timer(openAlimationSpan)
					.Subscribe(_ =>
					{
						FinishedAnimation(opened); 
						openEffectObject.SetActive(true);
					}, ex => WxLogger.Err(ex));
			}  
		}

		public void CloseBox(Action closed)
		{
			if (!IsAnimating && currentBox != null)
			{
				currentBox.BoxAnimator.SetBool(AnimationFlag, false);
				openEffectObject.SetActive(false);
				animateObserver = Observable.Timer(closeAlimationSpan)
					.Subscribe(_ => FinishedAnimation(closed), ex => WxLogger.Err(ex));
			}
		}

		private void FinishedAnimation(Action endAction)
		{
			// Clearing before the callback lets it start a new animation at once, since OpenBox
			// and CloseBox refuse while IsAnimating is true.
			ClearAnimate();
			endAction?.Invoke();
		}

		private void DisableAllBoxes()
		{
			foreach (var boxObj in boxObjects)
			{
				foreach (var box in boxObj.BoxObjects)
				{
					box.gameObject.SetActive(false);
				}
			}
		}

		private void ClearAnimate()
		{
			animateObserver.DisposeSafe();
			animateObserver = null;
		}
	}
}
