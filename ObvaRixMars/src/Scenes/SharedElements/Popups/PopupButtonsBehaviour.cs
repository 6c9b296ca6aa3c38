/*
 * Keeps a pool of popup buttons under this container and passes every button click upward as
 * ButtonClicked with the clicked label. A hidden button is reused before a new one is made from
 * the prefab. Awake has to run before AddButton, because it collects the child buttons, subscribes
 * to them and reads the RectTransform. After each add or hide the container width is set again:
 * one visible button makes it narrow, and any other count uses the full width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups
{
	public class PopupButtonsBehaviour : MonoBehaviour
	{
		[SerializeField]
		private GameObject buttonPrefab;
		
		private List<PopupButtonBehaviour> buttons;
		
		private const float MaxButtonWidth = 500;
		
		private const float MaxContainerWidth = 1016;
		
		private RectTransform rectTransform;
		
		public event Action<string> ButtonClicked;

		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			buttons = GetComponentsInChildren<PopupButtonBehaviour>().ToList();

			foreach (var button in buttons)
			{
				var localButton = button;
				// AddTo ties the subscription to this component, so the click handler is removed
				// when the component is destroyed.
				Observable
					.FromEvent<string>(x => localButton.Clicked += x, x => localButton.Clicked -= x)
					.Subscribe(ClickOnButton)
					.AddTo(this);
			}

			UpdateSize();
		}
		
		private PopupButtonBehaviour GetFreeButton()
		{
			// An inactive button counts as free, and HideAllButton is what puts buttons back into
			// the pool.
			var button = buttons.FirstOrDefault(x => !x.gameObject.activeSelf);
			
			if (button == null)
			{
				var go = Instantiate(buttonPrefab, gameObject.transform, false);    
				
				button = go.GetComponent<PopupButtonBehaviour>();
				
				Observable
					.FromEvent<string>(x => button.Clicked += x, x => button.Clicked -= x)
					.Subscribe(ClickOnButton)
					.AddTo(this);
				
				buttons.Add(button);
			}

			return button;
		}
		 
		public void AddButton(ButtonConfig buttonConfig)
		{
			var button = GetFreeButton();
			
			button.ButtonText = buttonConfig.Text; 
			button.Style = buttonConfig.Style;
			// The button is activated only after its text and style are set.
			button.gameObject.SetActive(true);
			
			UpdateSize();
		}
		
		public void HideAllButton()
		{
			foreach (var button in buttons)
			{
				button.gameObject.SetActive(false);
			}
		
			UpdateSize();
		}

		public class ButtonConfig
		{
			public readonly string Text;
			public readonly PopupButtonBehaviour.ButtonTypeStyle Style;

			public ButtonConfig(string text, PopupButtonBehaviour.ButtonTypeStyle style = PopupButtonBehaviour.ButtonTypeStyle.None)
			{
				Text = text;
				Style = style;
			}
		}
 
		private void ClickOnButton(string buttonText)
		{
			ButtonClicked?.Invoke(buttonText);
		}
		
		private void UpdateSize()
		{
			var width = MaxContainerWidth;
			
			// Counts the visible buttons: exactly 1 gives a width of 500, while 0, 2 or more give
			// 1016. Only the x size changes and the height is kept.
			if (buttons.Count(x => x.gameObject.activeSelf) == 1)
			{  
				width = MaxButtonWidth;
			}

			rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
		}

		public void UpdateContentType(PopupBehaviour.PopupType contenType)
		{
			// DisableButtons is tested as a flag, so it can be combined with other popup types.
			// The buttons stay visible but stop being interactable.
			var isButtonsActive = !contenType.HasFlag(PopupBehaviour.PopupType.DisableButtons);
			
			foreach (var button in buttons)
			{
				button.IsActive = isButtonsActive;
			}
		}
	}
}
