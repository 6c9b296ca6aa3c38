/*
 * Static helpers for confirm-style popups and error popups on a scene. MakeSure builds a popup and
 * lets the caller set it up. It then opens the popup and, after playing a click sound, sends the
 * returned button name to the positive or the negative callback. ShowError wraps a configured
 * one-button popup as an observable of Unit.
 */
using System;
using UniRx;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements
{
	public static partial class RxSharedUIPresenter
	{
	public static class PopupObservable
	{
		public static void MakeSure(WxScene scene, Action<PopupBehaviour> initPopupAction, string positiveButtonName, Action positiveAction, Action negativeAction = null)
		{
			var popup = SharedUiPresenterBehaviour.CreatePopup(scene);
			
			// Tapping outside the popup closes it only when a negative handler exists.
			popup.OutSideTapClose = negativeAction != null;
			popup.CloseOnAnyButton = true;

			if (initPopupAction != null)
			{
				initPopupAction(popup);
			}
			
			popup.Open()
				.Subscribe(buttonName =>
				{
					SoundsManagerBehaviour.PlaySoundNotDuplicate(scene, Sound.ButtonClick);
					
					// Any button name other than positiveButtonName leads to the negative action,
					// if one was given.
					if (string.Equals(positiveButtonName, buttonName))
					{
						if (positiveAction != null)
						{
							positiveAction();
						}
					}
					else
					{
						if (negativeAction != null)
						{
							negativeAction();
						}
					}
				});
		}
		
		public static IObservable<Unit> ShowError(WxScene scene, string title, string body)
		{
			return new MakeSurePopupObservable(scene, popup =>
				{
					popup.BodyText = body;
					popup.TitleText =title.ToUpper();
					popup.InitButtons(_.GetString("Ok").ToUpper());
					popup.CloseOnAnyButton = true;
				})
				.Select(x => Unit.Default);
		}
	}
	}
}
