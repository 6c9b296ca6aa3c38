/*
 * Drives the settings panel for linking the player's account to Facebook, Game Center or Google
 * Play. Start finds one configured button per type, wires its clicks to a connect routine and
 * labels it. A Facebook or Game Center link sends a put-account request carrying the current
 * account. On success the returned player and token become the current account, Root reloads and
 * friend status is cleared. On failure an error popup is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Native;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Util;
using Unit = UniRx.Unit;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
	public class AuthTypeSettingsBehaviour : MonoBehaviour
	{
		[SerializeField] private List<SocialButton> buttons = new List<SocialButton>();

		//set warning
		[SerializeField] private GameObject warningLayout;

		//set not login warning text
		[SerializeField] private Text notLoginText;

		[UsedImplicitly]
		private void Start()
		{
			// Each ButtonType must appear in buttons, because a missing type yields a default
			// SocialButton whose null Button makes the lines below throw.
			var facebookButton = buttons.FirstOrDefault(x => x.Type == ButtonType.Facebook);
			var appleButton = buttons.FirstOrDefault(x => x.Type == ButtonType.Apple);
			var googleButton = buttons.FirstOrDefault(x => x.Type == ButtonType.Google);

			// The Apple and Google buttons are hidden here but are still subscribed and labelled
			// below.
			appleButton.Button.gameObject.SetActive(false);
			googleButton.Button.gameObject.SetActive(false);

			facebookButton.Button.OnClickAsObservable().Subscribe(ConnectFacebook);

			appleButton.Button.OnClickAsObservable().Subscribe(ConnectApple);

			googleButton.Button.OnClickAsObservable().Subscribe(ConnectGoogle);

			notLoginText.text = _.GetString("To save your progress across devices connect your account");

			SetButtonData(facebookButton);
			SetButtonData(appleButton);
			SetButtonData(googleButton);
		}

		//set warning text and broker text
		private void SetButtonData(SocialButton button)
		{
			var manager = AuthorizationManager.Instance;
			var brokerName = string.Empty;
			switch (button.Type)
			{
				case ButtonType.Facebook:
					brokerName = "Facebook";

					break;
				case ButtonType.Apple:
					brokerName = "Game Center";
					break;
				case ButtonType.Google:
					brokerName = "Google Play";
					break;
			}

			// All buttons read the same flag, so once any account is connected every button shows
			// Connected, is disabled, and the warning is hidden.
			if (manager.HasConnectedAccount)
			{
				GameObjects.NotActive(warningLayout);
				button.ButtonText.text = string.Format("{0} {1}", brokerName, _.GetString("Connected"));
				button.Button.interactable = false;
			}
			else
			{
				GameObjects.Active(warningLayout);
				button.ButtonText.text = string.Format("{0} {1}", _.GetString("Connect"), brokerName);
				// While no account is connected, buttons of every type become clickable only once
				// the Facebook SDK has initialized.
				button.Button.interactable = Facebook.Unity.FB.IsInitialized;
			}
		}

		//facebook
		private static readonly List<string> DefaultPermissions = new List<string>(
			new[]
			{
				"public_profile",
				"email"
			}
		);

		private static void ConnectFacebook(Unit unit)
		{
			Facebook.Unity.FB.LogInWithReadPermissions(DefaultPermissions,
				result =>
				{
					// The result is judged by FB.IsLoggedIn. On success, id, name and email are
					// requested from the Graph API; otherwise result.Error is appended to the
					// localized prefix.
					if (Facebook.Unity.FB.IsLoggedIn)
						Facebook.Unity.FB.API(
							"/me?fields=id,name,email",
							HttpMethod.GET,
							OnFacebookGetInfo
						);
					else
					{
						var errorText = _.GetString("Can't login with Facebook. Try again later: ");
						ShowErrorPopup(null, errorText + result.Error);
					}
				}
			);
		}

		private static void OnFacebookGetInfo(IGraphResult result)
		{
			var manager = AuthorizationManager.Instance;

			// The Graph response itself is not read; only the current access token's string is
			// sent to link the account.
			var accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
			var facebookToken = new FacebookToken(accessToken.TokenString);

			var request = new PutFacebookAccountRequest(facebookToken, manager.CurrentAccount);
			Executor.Execute<AuthResult>(request, true)
				.Subscribe(
					authResult =>
					{
						manager.CurrentAccount = new Account(authResult.Player, authResult.Token);
						NavigationManager.Instance.LoadScene(WxScene.Root);
						FriendMonitorBehaviour.FriendsData.ClearStatus();
					},
					ex => ShowErrorPopup(ex)
				);
		}

		private static void ShowErrorPopup(Exception ex, string msg = null)
		{
			// When msg is given it replaces the body text, while the title always comes from the
			// exception and is upper-cased.
			var (errorText, errorBodyText) = ex.GetTextForPopup();
			SharedUiPresenterBehaviour.HideProcess(WxScene.Menu, false);
			RxSharedUIPresenter.PopupObservable.ShowError(WxScene.Menu, errorText.ToUpper(),
					msg ?? errorBodyText
				)
				.Subscribe();
		}

		//apple
		private static void ConnectApple(Unit unit)
		{
			// The indicator stays up until the link succeeds or ShowErrorPopup hides it.
			SharedUiPresenterBehaviour.ShowProcess(WxScene.Menu, false);
			GameCenterBehaviour.Instance.Authorize()
				.Subscribe(signature =>
				{
					var user = Social.localUser;
					var manager = AuthorizationManager.Instance;
					// The Game Center account pairs the local user's id with the signature that
					// Authorize produced.
					var account = GameCenterAccount.NewInstance(user.id, signature);
					var request = new PutAppleAccountRequest(account, manager.CurrentAccount);
					Executor.Execute<AuthResult>(request, true)
						.Subscribe(
							authResult =>
							{
								manager.CurrentAccount = new Account(authResult.Player, authResult.Token);
								NavigationManager.Instance.LoadScene(WxScene.Root);
								FriendMonitorBehaviour.FriendsData.ClearStatus();

								SharedUiPresenterBehaviour.HideProcess(WxScene.Menu, false);
							},
							ex => ShowErrorPopup(ex)
						);
				}, (ex) => ShowErrorPopup(ex));
		}

		//google
		private static void ConnectGoogle(Unit unit)
		{
			SharedUiPresenterBehaviour.ShowProcess(WxScene.Menu, false);
			// Only the indicator is shown here, and nothing in this class hides it on the Google
			// path.
			PlayGamesWrapper.Authorize();
		}
		
		
		/// <summary>
		/// Inspector-set entry tying a ButtonType to its Button and label Text, exposed read-only.
		/// </summary>
		[Serializable]
		public struct SocialButton
		{
			[SerializeField] private ButtonType type;

			public ButtonType Type
			{
				get => type;
			}

			[SerializeField] private Button button;

			public Button Button
			{
				get => button;
			}

			[SerializeField] private Text buttonText;

			public Text ButtonText
			{
				get => buttonText;
			}
		}

		public enum ButtonType
		{
			Facebook,

			Apple,

			Google,
		}


	}
}
