/*
 * Wraps a popup button so that a click is reported as the button's current label. It also switches
 * the button's look between two colour schemes. Setting Style stores the value and recolours the
 * background and text straight away, and IsActive reads and writes the Button's interactable flag.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups
{
	public class PopupButtonBehaviour : MonoBehaviour
	{
		public event Action<string> Clicked;
		
		[SerializeField]
		private Text buttonText;
		
		[SerializeField]
		private Button button;
		
		[SerializeField]
		private Image background;
		
		[SerializeField]
		private Color defaultColor;
		
		[SerializeField]
		private Color defaultTextColor;
		
		[SerializeField]
		private Color yellowButtonColor;
		
		[SerializeField]
		private Color yellowTextColor;
		
		[SerializeField]
		private Shadow textShadow;

		private ButtonTypeStyle sype;

		public bool IsActive {
			get => button.interactable;
			set => button.interactable = value;
		}

		[UsedImplicitly]
		public void OnClick() 
		{
			// The label is read when the click happens, so listeners tell buttons apart by their
			// text, and two buttons with the same label report the same string.
			Clicked?.Invoke(ButtonText);
		}
		
		public enum ButtonTypeStyle {
			None,
			Yellow
		}
		
		public ButtonTypeStyle Style
		{
			get { return sype; }
			set
			{
				sype = value;  
				UpdatedStyle();
			}
		}

		public string ButtonText
		{
			get { return buttonText.text; }
			set { buttonText.text = value; }
		}
		
		private void UpdatedStyle() 
		{  
			// Any style other than Yellow, including None, gets the default colours with the text
			// shadow turned on.
			if (Style == ButtonTypeStyle.Yellow) 
			{
				background.color = yellowButtonColor;  
				buttonText.color = yellowTextColor;
				textShadow.enabled = false;
			}
			else 
			{
				textShadow.enabled = true;
				background.color = defaultColor;
				buttonText.color = defaultTextColor;
			}
		}
	}
}
