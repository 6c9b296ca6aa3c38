/*
 * Category tabs for the customization screen (head, body, legs and so on), each tied to one skin
 * type string. The tabs share a static list so that selecting one deselects the rest. Selecting a
 * tab fills the shared SkinsCollectionBehaviour with skins of its type and sets the mannequin
 * animator's zoom. The head tab selects itself on Start. A later change to the skin list refreshes
 * the grid only for the tab that is selected at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
	public class SkinsButtonBehaviour : MetaReflectorBehaviour
	{
		private readonly static List<SkinsButtonBehaviour> SkinsButtonBehaviours = new List<SkinsButtonBehaviour>();

		/// <summary>
		/// Compared against Skin.RawType, so it must use the same lowercase names such as "head" or
		/// "suit".
		/// </summary>
		[SerializeField] private string typeSkinsButton;

		[SerializeField] private Image backgroundImage;

		[SerializeField] private Image iconImage;

		[Header("Colors")] [SerializeField] private Color backgroundSelectedColor;

		[SerializeField] private Color backgroundUnselectedColor;

		[SerializeField] private Color iconSelectedColor;

		[SerializeField] private Color iconUnselectedColor;

		[SerializeField] private Animator manikinAnimator;

		[SerializeField] private SkinsCollectionBehaviour collectionBehaviour;

		private bool selected;

		/// <summary>
		/// Unity editor callback that fills in the image references when the component is added or
		/// reset.
		/// </summary>
		private void Reset()
		{
			backgroundImage = GetComponent<Image>();
			iconImage = GetComponentInChildren<Image>();
		}

		[UsedImplicitly]
		private void Awake()
		{
			if (!SkinsButtonBehaviours.Contains(this))
				SkinsButtonBehaviours.Add(this);
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			if (SkinsButtonBehaviours.Contains(this))
			{
				SkinsButtonBehaviours.Remove(this);
			}
		}

		[UsedImplicitly]
		void Start()
		{
			// The head tab opens by default, before the skin-list handler is registered.
			if (typeSkinsButton == "head")
			{
				SelectedCurrent();
			}
			Init<Skin[]>(pref => pref.Skins, pref => pref.Skins, pref =>
			{
				if (selected)
				{
					// The refresh builds its list from Available filtered by type, while
					// SelectedCurrent uses FetchSkinsOfType.
					var currentSkins = SkinsManager.Instance.Available.Where(s => s.RawType == typeSkinsButton).ToArray();
					collectionBehaviour.UpdateValue(currentSkins);
				}
			});
		}

		[UsedImplicitly]
		public void SelectedCurrent()
		{
			// The click sound only plays when switching to this tab, so clicking a tab that is
			// already selected is silent.
			if (!selected)
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
			}

			Selected = true;
			var skins = SkinsManager.Instance.FetchSkinsOfType(typeSkinsButton);
			collectionBehaviour.UpdateValue(skins);
			UpdateManikinAnimator();
		}

		private void UpdateSelected()
		{
			if (Selected)
			{
				UnSelectedOthers();
			}

			UpdateStyle();
		}

		private void UnSelectedOthers()
		{
			foreach (var skinsButtonBehaviour in SkinsButtonBehaviours)
			{
				if (skinsButtonBehaviour != this)
				{
					skinsButtonBehaviour.Selected = false;
				}
			}
		}

		private void UpdateStyle()
		{
			backgroundImage.color = Selected ? backgroundSelectedColor : backgroundUnselectedColor;
			iconImage.color = Selected ? iconSelectedColor : iconUnselectedColor;
		}

		private void UpdateManikinAnimator()
		{
			// Tabs without their own zoom key, such as spray and suit, keep the whole-body All
			// view.
			var typeMode = ManikinRenderBehaviour.ZoomAnimatorKeys.All;
			
			switch (typeSkinsButton)
			{
				case "head":
					typeMode = ManikinRenderBehaviour.ZoomAnimatorKeys.Head;
					break;
				case "body":
					typeMode = ManikinRenderBehaviour.ZoomAnimatorKeys.Body;
					break;
				case "legs":
					typeMode = ManikinRenderBehaviour.ZoomAnimatorKeys.Legs;
					break;
				case "backpack":
					typeMode = ManikinRenderBehaviour.ZoomAnimatorKeys.Backpack;
					break;
			}
			
			// The animator's "TypeId" integer receives the enum's numeric value.
			manikinAnimator.SetInteger("TypeId", (int) typeMode);
		}

		private bool Selected
		{
			get => selected;
			set
			{
				selected = value;
				UpdateSelected();
			}
		}
	}
}
