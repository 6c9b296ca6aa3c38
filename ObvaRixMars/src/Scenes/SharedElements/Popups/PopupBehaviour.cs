/*
 * A popup view that reports which button was pressed through the observable returned by Open.
 * InitButtons sets up the buttons, and each click is pushed to the current result subject. Close
 * hides the view through SharedUiPresenterBehaviour. If the view was visible, Close also disposes
 * the handlers added with AddHandler and completes the result stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups {
public class PopupBehaviour : MonoBehaviour {
	/// <summary>
	/// The flags can be combined. UpdateContentType shows the spinner only when WithSpiner is set
	/// and passes the full value on to the buttons.
	/// </summary>
	[Flags]
	public enum PopupType {
		None = 0,
		WithOutButtons = 1,
		WithSpiner = 1 << 1,
		DisableButtons = 1 << 2
	}

	[SerializeField] PopupButtonsBehaviour buttonsBehaviour;
	[SerializeField] Image spiner;
	[SerializeField] Text titleText;
	[SerializeField] Text bodyText;
	[SerializeField] Button closeButton;

	/// <summary>
	/// Subscriptions tied to one showing of the popup, all disposed together on Close.
	/// </summary>
	readonly List<IDisposable> trigers = new List<IDisposable> ();
	  
	Subject<string> popupResult;
	PopupType popupType;

	public IObservable<string> PopupResult => popupResult;

	public WxScene Scene { get; set; }
	public bool OutSideTapClose { get; set; }
	public bool CloseOnAnyButton { get; set; }

	public string TitleText {
		get { return titleText.text;  }
		set { titleText.text = value; }
	}
	public string BodyText {
		get { return bodyText.text; }
		set { bodyText.text = value; }
	}

	public PopupType CurrentPopupType {
		get { return popupType;  }
		// The content is refreshed only when the value actually changes.
		set {
			if (popupType != value) {
				popupType = value;
				UpdateContentType (popupType);
			}
		}
	}
	
	void Awake () {
		// Clicks that arrive while no result subject exists, before Open or after Close, are
		// dropped. An exception thrown by a subscriber is sent on as OnError.
		Observable
			.FromEvent<string> (x => buttonsBehaviour.ButtonClicked += x, x => buttonsBehaviour.ButtonClicked -= x)
			.Subscribe (button => {
				if (popupResult != null) {
					try {
						popupResult.OnNext (button);
					}
					catch (Exception e) {
						popupResult.OnError (e);
					}
					finally {
						if (CloseOnAnyButton) Close ();
					}
				}
			});
	}

	void UpdateContentType (PopupType contenType) {
		bool isUpdateSpiner = (contenType & PopupType.WithSpiner) == PopupType.WithSpiner;
		spiner.gameObject.SetActive (isUpdateSpiner);

		buttonsBehaviour.UpdateContentType (contenType);
	}

	public void InitButtons (params string [] buttonNames) {
		InitButtons (buttonNames.Select (x => new PopupButtonsBehaviour.ButtonConfig (x)).ToArray ());
	}

	public void InitButtons (params PopupButtonsBehaviour.ButtonConfig [] buttons) {
		buttonsBehaviour.HideAllButton ();
		foreach (PopupButtonsBehaviour.ButtonConfig buttonName in buttons) {
			buttonsBehaviour.AddButton (buttonName);
		}

		// An empty button list adds WithOutButtons to the flags already set.
		if (buttons.Length == 0) CurrentPopupType |= PopupType.WithOutButtons;

		closeButton.OnClickAsObservable ().Subscribe (x => {
			Close ();
		});
	}

	public void Close () {
		// HideView reports whether the view was active, so handlers are released only once per
		// showing.
		if (SharedUiPresenterBehaviour.HideView (Scene, gameObject)) {
			ReleaseHandlers ();
		}
	}

	public IObservable<string> Open () {
		// Each Open creates a fresh subject, so subscribers of an earlier Open stop receiving
		// values.
		if (popupResult != null) popupResult.Dispose ();
		popupResult = new Subject<string> ();

		bool isPresent = SharedUiPresenterBehaviour.PresentView (Scene, gameObject);
		if (!isPresent) {
			Close ();
		}

		return popupResult;
	}

	public void AddHandler (IDisposable disposable) {
		trigers.Add (disposable);
	}

	void ReleaseHandlers () {
		foreach (IDisposable disposable in trigers) disposable.DisposeSafe ();
		trigers.Clear ();

		if (popupResult != null) {
			popupResult.OnCompleted ();
			popupResult.Dispose ();
		}

		popupResult = null;
	}

	[UsedImplicitly]
	public void TapOutside () {
		if (OutSideTapClose) {
			try {
				// A null value marks a tap outside the popup, as distinct from any button name.
				popupResult.OnNext (null);
			}
			catch (Exception e) {
				popupResult.OnError (e);
			}
			finally {
				Close ();
			}
		}
	}
}

public static class PopupBehaviourExtensions {
	/// <summary>
	/// Returns the same disposable, so the call can end a Subscribe chain and still tie it to the
	/// popup's lifetime.
	/// </summary>
	public static T AddToPopup<T> (this T disposable, PopupBehaviour popupBehaviour) where T : IDisposable {
		popupBehaviour.AddHandler (disposable);
		return disposable;
	}
}
}
