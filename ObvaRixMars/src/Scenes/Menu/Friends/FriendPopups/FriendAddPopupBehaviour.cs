/*
 * Drives a popup for sending a friend invite by code, which switches between three layouts: code
 * entry, invite sent and error. Awake wires the close, retry, send and edit buttons and the input
 * field once. Open resets the popup to the entry layout with an empty code and a disabled send
 * button each time it is shown. Sending uppercases the code and executes an invite request. On
 * success the sent text gets the player's name and the popup switches to the sent layout; on any
 * failure ShowError switches to the error layout. SetState and SetWindowSize are always called as
 * a pair, so the visible layout and the popup height stay matched.
 */
using System;


using UniRx;

using UnityEngine;
using UnityEngine.UI;

using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;


using static ObvaRix.Mars.Util.@_;

using IgnoredResult=ObvaRix.Mars.Util.Nothing;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Engine.Wire;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
	public class FriendAddPopupBehaviour : UiNavogationItemBehaviour
	{
		/// <summary>
		/// ShowError compares Duplicate and AnreadyInFriend with the server error's TypeError, but
		/// ConsistencyError with its Name, and adds one line of text for each match.
		/// </summary>
		private const string Duplicate = "DUPLICATE_ERROR";
		private const string ConsistencyError = "ConsistencyError";
		private const string AnreadyInFriend = "INVALID_STATE";

		[SerializeField]
		private Button[] closeButtons;

		[SerializeField]
		private InputField codeInputField;

		[SerializeField]
		private Button addedButton;

		[SerializeField]
		private Button editButton;
		[SerializeField]
		private Text invitedText;

		[SerializeField]
		private Text errorText;

		[SerializeField]
		private Button retryButton;

		[SerializeField]
		private RectTransform popUpTransform;

		[SerializeField]
		private GameObject addingLayout;

		[SerializeField]
		private GameObject invitedLayout;

		[SerializeField]
		private GameObject dontInvitedInvitedLayout;

		[SerializeField]
		private GameObject notEnoughObject;



		private void Awake()
		{
			foreach (Button closeButton in closeButtons)
			{
				closeButton
					.OnClickAsObservable()
					.Subscribe(_ =>
					{
						SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
						Close();
					})
					.AddTo(this);
			}

			retryButton.OnClickAsObservable().Subscribe(_ =>
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
				// Retry goes back to the entry layout without clearing the code field, so the last
				// code can be corrected and sent again.
				SetState(State.Adding);
				SetWindowSize(State.Adding);
			}).AddTo(this);

			addedButton.OnClickAsObservable().Subscribe(_ => AddFriend()).AddTo(this);
			codeInputField.onValueChanged.AsObservable().Subscribe(EditingText).AddTo(this);
			editButton.onClick.AsObservable().Subscribe(_ => StartEditCode()).AddTo(this);
		}

		public override void Open()
		{
			// The reset happens before base.Open, so the popup already shows the entry layout when
			// it opens.
			SetState(State.Adding);
			SetWindowSize(State.Adding);
			
			codeInputField.text = string.Empty;
			addedButton.interactable = false;
			notEnoughObject.SetActive(false);

			base.Open();
		}

		private void AddFriend()
		{
			// validacion
			if (!codeInputField.text.IsNullOrEmpty())
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

				// The code is sent in upper case, so a code typed in lower case still matches.
				string code = codeInputField.text.ToUpper();
				Executor.Execute(new GetFriendsInvitePlayerRequest(code))
					.AsProcessView(WxScene.Menu)
					.Subscribe(
						SendedRequest,
						ex => ShowError(ex)
					);
			}
		}

		private void SendedRequest(InviteResult result)
		{
			// The player's name is wrapped in a rich-text color tag and placed into the localized
			// format string.
			invitedText.text = string.Format(_.GetString("Invite to {0} send"), string.Format("<color=\"#FFBE27\">{0}</color>", result.Player.UserName));

			SetState(State.Invited);
			SetWindowSize(State.Invited);
		}

		private void EditingText(string code)
		{
			// The send button is enabled only at the exact code length from the meta data. For
			// example, with a length of 6, "AB12" leaves it disabled and shows the not-enough
			// hint, while "" disables it and hides the hint.
			int codeLenght = MetaManager.Instance.MetaData.Code.Length;
			bool state = (code.Length == codeLenght);
			addedButton.interactable = state;

			notEnoughObject.SetActive(!state && code.Length > 0);
		}

		private void ShowError(Exception ex, InviteResult result = null)
		{
			WxLogger.Err(ex);
			// The base "can't be found" message is set on every error. The checks below only
			// append lines to it, and more than one of them can match.
			errorText.text = string.Format(_.GetString("Player with {0} can't be found"), string.Format("<color=\"#FFBE27\">{0}</color>", _.GetString("This code").ToLower()));
			if (ex is HttpException httpException)
			{
				HttpErrorMessage errorMessage = httpException.GetErrorMessage();
				if (errorMessage != null)
				{
					if (Duplicate.Equals(errorMessage.TypeError))
					{
						errorText.text += "\n" + _.GetString("The invitation has already been sent");
					}

					if (AnreadyInFriend.Equals(errorMessage.TypeError))
					{
						errorText.text += "\n" + _.GetString("The player is already friend");
					}

					if (ConsistencyError.Equals(errorMessage.Name))
					{
						errorText.text += "\n" + _.GetString("The code is not correct");
					}
				}
			}

			SetState(State.ErrorInvited);
			SetWindowSize(State.ErrorInvited);
		}

		private void StartEditCode()
		{
			SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
			codeInputField.Select();
		}

		private void SetState(State state)
		{
			// Exactly one of the three layouts is active for any state.
			addingLayout.SetActive(state == State.Adding);
			invitedLayout.SetActive(state == State.Invited);
			dontInvitedInvitedLayout.SetActive(state == State.ErrorInvited);
		}
		private void SetWindowSize(State state)
		{
			// The entry layout is 650 tall and the other two layouts are 500 tall; the width is
			// kept unchanged.
			float poupSize = state == State.Adding ? 650f : 500f; ;
			Vector2 newSize = new Vector2(popUpTransform.sizeDelta.x, poupSize);
			popUpTransform.sizeDelta = newSize;
		}

		private enum State
		{
			Adding,
			Invited,
			ErrorInvited
		}
	}
}
