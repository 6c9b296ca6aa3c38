/*
 * Shows the root scene's startup error popup, with its content chosen by the exception type. An
 * InvalidVersionException leads to an update popup that cannot be dismissed, and its button opens
 * the platform's store page. An HttpException named ConsistencyError or JsonWebTokenError offers
 * to clear the stored account and retry, and a network error gets connection text. Every other
 * case shows a maintenance popup whose single button runs the retry action.
 */
using System;
using UniRx;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Util._;
using static ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Root
{
	public static class RootErrorPopupPresenter
	{
		public static void CustomizePopupForException(Exception exception, Action retryAction)
		{
			var btn_title = GetString("Retry");
			var btn_onButtonClick = retryAction;
			var tl_title = GetString("Maintenance");
			var bdy_message = GetString("The application cannot be started, please try later");

			if (exception != null)
			{
				// When WxDebug.Apply runs the lambda, the body shows the raw exception text
				// instead of the generic message.
				WxDebug.Apply(() => { bdy_message = exception.Message; });
			}

			if (exception is InvalidVersionException version)
			{
				ShowPopupCantWorkWithVersion();
				return;
			}
			else if (exception is HttpException httpException)
			{
				if (httpException.IsNetworkError)
				{
					tl_title = GetString("Connection problem");
					bdy_message = GetString("Please check your network connection and try again");
				}
				else
				{
					var httpErrorMessage = httpException.GetErrorMessage();
					// These two error names return early, so the generic popup below is not shown
					// for them.
					if (httpErrorMessage != null &&
					    httpErrorMessage.Name != null &&
					    (httpErrorMessage.Name.Equals("ConsistencyError") ||
					     httpErrorMessage.Name.Equals("JsonWebTokenError")))
					{
						CreateNewUser(retryAction, httpErrorMessage.FailureId);
						return;
					}

					if (httpErrorMessage != null && httpErrorMessage.FailureId != null)
					{
						tl_title = $"{tl_title} ({httpErrorMessage.FailureId})";
					}
				}
			}

			new MakeSurePopupObservable(WxScene.Root, (popup) =>
			{
				popup.TitleText = tl_title.ToUpper();
				popup.BodyText = bdy_message;
				popup.InitButtons(btn_title);
				popup.OutSideTapClose = false;
				popup.CloseOnAnyButton = true;
			}, btn_title)
				.Subscribe(x => btn_onButtonClick(),
					ex => WxLogger.Err(ex));
		}

		private static void CreateNewUser(Action retryAction, string errId = null)
		{
			PopupObservable.MakeSure(WxScene.Root, (popup) =>
			{
				popup.TitleText = errId != null
					? $"{GetString("Not found your user")} ({errId})"
					: GetString("Not found your user");
				popup.BodyText = GetString("Do you want to create a new user");
				popup.InitButtons(
					GetString("Create new user"),
					GetString("Retry"));
			}, GetString("Create new user"), () =>
			{
				// Clearing the stored account before retrying lets the retry start without the old
				// account.
				PrefsStorage.Instance.Account = null;
				retryAction();
			}, retryAction);
		}

		private static void ShowPopupCantWorkWithVersion()
		{
			new MakeSurePopupObservable(WxScene.Root, (popup) =>
			{
				popup.BodyText = GetString("You need to update the game");
				popup.TitleText = GetString("You are using the old version").ToUpper();
				popup.InitButtons(GetString("Go to application store").ToUpper());
				popup.OutSideTapClose = false;
				// The popup stays open after the store button is pressed, so the user cannot
				// continue on the old version.
				popup.CloseOnAnyButton = false;
			}, "").Subscribe(x => OpenInStore());
		}

		private static void OpenInStore()
		{
			var link = "https://play.google.com/store/apps/details?id=com.example.app";
			// Apple platforms get their own store link in place of the default one.
			if (RichUnity.IsApple())
			{
				link = "https://itunes.apple.com/us/app/example-app/id0000000000?l=ru&ls=1&mt=8";
			}

			UnityEngine.Application.OpenURL(link);
		}
	}
}
