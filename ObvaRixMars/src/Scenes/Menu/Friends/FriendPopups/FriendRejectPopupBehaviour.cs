/*
 * Shows a popup naming the recipient of a rejected invite: RejectInvite stores the invite, fills
 * the text with the recipient name in highlight colour and opens the popup, and any of the close
 * buttons closes it.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups {
  public class FriendRejectPopupBehaviour: UiNavogationItemBehaviour {
    [SerializeField] private Text bodyText;
    [SerializeField] private Button[] closeButtons;

    public Invite CurrentInvate {
      get;
      private set;
    }

    private void Awake() {
      // AddTo ties each click subscription to this component's lifetime.
      foreach (var close in closeButtons) {
        close.OnClickAsObservable()
          .Subscribe(_ => Close())
          .AddTo(this);
      }
    }

    public void RejectInvite(Invite invite) {
      CurrentInvate = invite;
      // The name is wrapped in its colour tag before insertion, so the localized template only has
      // to carry the {0} placeholder.
      bodyText.text = string.Format("Player {0}\nrejected your invite".Localize(),
        string.Format("<color=\"#FFBE27\">{0}</color>", invite.Recipient.UserName));
      Open();
    }
  }
}
