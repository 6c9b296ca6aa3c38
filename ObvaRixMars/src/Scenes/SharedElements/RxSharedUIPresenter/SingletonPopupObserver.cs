/*
 * Popup observer base that keeps at most one tracked popup open across all instances with the same
 * generic arguments. Starting an observer, or assigning a popup, closes the popup tracked before
 * it.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements
{
	public static partial class RxSharedUIPresenter
	{
	public abstract class SingletonPopupObserver<TSource, TResult> : BasePopupObserver<TSource, TResult>
	{
		private static PopupBehaviour singlePopup;

		protected override PopupBehaviour Popup {
			get => base.Popup;
			set
			{
				base.Popup = value;
				CloseOtherPopupIfPosible();
				// The popup is recorded after the close check, so the new popup is not closed by
				// its own assignment.
				singlePopup = base.Popup;
			}			
		}
		
		
		protected SingletonPopupObserver(IObserver<TResult> observer, IDisposable cancel, WxScene scene) : base(observer, cancel, scene)
		{
		}

		public override IDisposable Run()
		{
			CloseOtherPopupIfPosible();
			return base.Run();
		}

		private void CloseOtherPopupIfPosible()
		{
			if (singlePopup != null && singlePopup != Popup)
			{
				singlePopup.Close();
				singlePopup = null;
			}
		}
	}
	}
}
