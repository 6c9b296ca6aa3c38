/*
 * Shows a price-tagged purchase button for the skin worn in the slot being edited, and hides it
 * when that skin cannot be bought. Start registers a handler through Init for each outfit slot and
 * for the skin list. Slot handlers resolve the worn skin's name against
 * SkinsManager.Instance.Available. Head changes always hide the button. The click handler only
 * ever purchases the skin held in current, which is set only while the button is visible.
 */
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
	public class BuySkinButtonBehaviour : MetaReflectorBehaviour
	{
		[SerializeField] private Button buyButton;

		[SerializeField] private Text countText;

		[SerializeField] private GameObject allBuyButton;

		/// <summary>
		/// Skin the button would buy; null whenever the button is hidden.
		/// </summary>
		private Skin current;

		[UsedImplicitly]
		void Awake()
		{
			buyButton.OnClickAsObservable().Subscribe(_ => BuySkin()).AddTo(this);
		}

		[UsedImplicitly]
		void Start()
		{
			Init<string>(x => x.Body, x => x.Body, OnUpdateSkin);
			Init<string>(x => x.Legs, x => x.Legs, OnUpdateSkin);
			Init<string>(x => x.Head, x => x.Head, OnUpdateHead);
		
			Init<string>(x => x.Spray, x => x.Spray, OnUpdateSkin);
			Init<string>(x => x.Suit, x => x.Suit, OnUpdateSkin);
			Init<string>(x => x.Backpack, x => x.Backpack, OnUpdateSkin);

			// When the skin list changes, re-check the remembered skin, so one whose CanApply or
			// Price has changed hides the button; a null current simply clears it.
			Init<Skin[]>(x => x.Skins, x => x.Skins, x => OnUpdateButton(current));
		}

		void OnUpdateHead(string headSkin)
		{
			ClearButton();
		}

		void OnUpdateSkin(string skinName)
		{
			var skin = SkinsManager.Instance.Available.FirstOrDefault(x => x.RawName.Equals(skinName));
			OnUpdateButton(skin);
		}

		void OnUpdateButton(Skin skin)
		{
			// Buyable means not yet applicable and priced; a name with no match in Available gives
			// null and hides the button.
			if (skin != null && !skin.CanApply && skin.Price != null)
			{
				current = skin;
				countText.text = Strings.GetFormatedNumber(skin.Price.Value);
				allBuyButton.gameObject.SetActive(true);
			}
			else
			{
				ClearButton();
			}
		}

		void ClearButton()
		{
			current = null;
			allBuyButton.gameObject.SetActive(false);
		}

		void BuySkin()
		{
			if (current != null)
			{
				SkinsManager.Instance.Purchase(current);
			}
		}

		[UsedImplicitly]
		public void UpdatedSelectingType(string value)
		{
			// Any value not listed here leaves the button as it is.
			switch (value)
			{
				case "body":
					OnUpdateSkin(Data.Body);
					break;
				case "head":
					OnUpdateHead(Data.Head);
					break;
				case "legs":
					OnUpdateSkin(Data.Legs);
					break;
				case "backpack":
					OnUpdateSkin(Data.Backpack);
					break;
				case "spray":
					OnUpdateSkin(Data.Spray);
					break;
				case "suit":
					OnUpdateSkin(Data.Suit);
					break;
			}
		}
	}
}
