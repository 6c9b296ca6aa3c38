/*
 * Holds menu colours set in the inspector and exposes them through a static instance assigned in
 * Awake. Other menu code uses them to colour cards by rarity, progress bars by fill, and soft
 * slots.
 */
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class MenuStylingBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Color frameColor;
		[SerializeField]
		private Color commonColor;
		[SerializeField]
		private Color uncommonColor;
		[SerializeField]
		private Color rareColor;
		[SerializeField]
		private Color fullProgressBarColor;
		[SerializeField]
		private Color simpleProgressBarColor;
		[SerializeField]
		private Color softColor;
		
		public static MenuStylingBehaviour Istance { get; private set; }
		
		private void Awake()
		{
			Istance = this;
		}

		/// <summary>
		/// Rarity tokens outside the four cases fall back to the common colour. When alfa is given,
		/// it replaces only the alpha channel, so Rare with 0.5 gives the rare colour at half
		/// opacity.
		/// </summary>
		public Color GetCardColor(RarityToken rarityToken, float? alfa = null)
		{
			var color = commonColor;
			switch (rarityToken)
			{
				case RarityToken.Common:
					color = commonColor;
					break;
				case RarityToken.Uncommon:
					color = uncommonColor;
					break;
				case RarityToken.Rare:
					color = rareColor;
					break;
				case RarityToken.Frame:
					color = frameColor;
					break;
			}

			if (alfa.HasValue)
			{
				color.a = alfa.Value;
			}
			
			return color;
		}
		
		public Color GetCardSliderColor(float value)
		{
			// Progress that GreaterOrEquals judges to be at least 1 uses the full-bar colour. A
			// lower value such as 0.99 gets the simple colour.
			var color = value.GreaterOrEquals(1f) ? fullProgressBarColor : simpleProgressBarColor;
			return color;
		}
		
		public Color GetSoftSlotColor()
		{
			return softColor;
		}
		
		public bool IsUpgrade(float value)
		{
			return value.GreaterOrEquals(1);
		}
	}
}
