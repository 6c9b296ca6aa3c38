/*
 * A single tile in the skin grid, which shows one skin's sprite, a gold icon when the skin cannot
 * be applied yet, and a selection highlight. Every live tile is kept in a static list, and making
 * one tile selected deselects all the others, so at most one tile is highlighted. Clicking a tile
 * writes its skin name into the matching Data slot. Assigning a skin through SetSkin re-checks
 * every tile against Data, so tiles that are filled one after another stay in step with the worn
 * outfit.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
	public class SkinItemBehaviour : MetaReflectorBehaviour
	{
		[SerializeField] private Image backgroundImage;
		[SerializeField] private Image skinImage;
		[SerializeField] private Image goldIconImage;
		[SerializeField] private Image selectedImage;

		private readonly static Color SelectedColor = new Color(1f, 1f, 1f, 0.24f);
		private readonly static Color UnselectedColor = new Color(1f, 1f, 1f, 0.12f);

		/// <summary>
		/// Shared by all tiles across the scene; tiles join it in Awake and leave it in OnDestroy.
		/// </summary>
		private readonly static List<SkinItemBehaviour> SkinsItems = new List<SkinItemBehaviour>();

		private bool selected;

		private Skin skin;

		/// <summary>
		/// Each assignment restyles the tile, and assigning true also clears the flag on every
		/// other tile.
		/// </summary>
		private bool Selected
		{
			get => selected;
			set
			{
				selected = value;
				UpdateSelected();
			}
		}

		[UsedImplicitly]
		void Awake()
		{
			if (!SkinsItems.Contains(this))
			{
				SkinsItems.Add(this);
			}
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			if (SkinsItems.Contains(this))
			{
				SkinsItems.Remove(this);
			}
		}

		[UsedImplicitly]
		public void ClickOnSkin()
		{
			switch (skin.RawType)
			{
				case "head":
					Data.Head = skin.RawName;
					break;
				case "legs":
					// Picking a separate legs, body or backpack skin replaces any full suit by
					// writing "Empty" to Suit.
					Data.Suit = "Empty";
					Data.Legs = skin.RawName;
					break;
				case "body":
					Data.Suit = "Empty";
					Data.Body = skin.RawName;
					break;
				case "spray":
					Data.Spray = skin.RawName;
					break;
				case "backpack":
					Data.Suit = "Empty";
					Data.Backpack = skin.RawName;
					break;
				case "suit":
					Data.Suit = skin.RawName;
					break;
			}

			// Selected is set after Data is written, so the highlight moves to this tile and away
			// from every other tile.
			Selected = true;
			SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
		}

		public void SetSkin(Skin skinValue)
		{
			skin = skinValue;
			if (skin != null)
			{
				skinImage.sprite = SkinsManager.Instance.FetchSprite(skin.RawType, skin.RawName);
				skinImage.preserveAspect = true;
				// The gold icon marks a skin that is not yet owned; a null skin leaves the sprite
				// and icon as they were.
				goldIconImage.gameObject.SetActive(!skin.CanApply);
			}

			// Resyncs all tiles, not only this one, because a new skin can change which tile
			// matches Data.
			AllSyncValueUpdate();
		}

		private void UpdateSelected()
		{
			if (Selected)
			{
				UnSelectedOthers();
			}

			UpdateStyle();
		}

		/// <summary>
		/// Setting false on the others does not recurse, because only true calls UnSelectedOthers.
		/// </summary>
		private void UnSelectedOthers()
		{
			foreach (var item in SkinsItems)
			{
				if (item != this)
				{
					item.Selected = false;
				}
			}
		}

		private void UpdateStyle()
		{
			backgroundImage.color = Selected ? SelectedColor : UnselectedColor;
			selectedImage.gameObject.SetActive(Selected);
		}

		private static void AllSyncValueUpdate()
		{
			foreach (var item in SkinsItems)
			{
				SyncValueUpdate(item);
			}
		}

		/// <summary>
		/// A tile matches when the Data slot named by its RawType equals its RawName; unknown types
		/// and empty tiles are deselected. Because each match deselects the rest, the last matching
		/// tile in list order keeps the highlight. For example, if a head tile and then a body tile
		/// both match, the body tile ends up selected.
		/// </summary>
		private static void SyncValueUpdate(SkinItemBehaviour item)
		{
			if (item.skin == null)
			{
				item.Selected = false;
				return;
			}
			
			if (item.skin.RawType == "head" && item.Data.Head == item.skin.RawName)
			{
				item.Selected = true;
			}
			else if (item.skin.RawType == "legs" && item.Data.Legs == item.skin.RawName)
			{
				item.Selected = true;
			}
			else if (item.skin.RawType == "body" && item.Data.Body == item.skin.RawName)
			{
				item.Selected = true;
			}
			else if (item.skin.RawType == "spray" && item.Data.Spray == item.skin.RawName)
			{
				item.Selected = true;
			}
			else if (item.skin.RawType == "backpack" && item.Data.Backpack == item.skin.RawName)
			{
				item.Selected = true;
			}
			else if (item.skin.RawType == "suit" && item.Data.Suit == item.skin.RawName)
			{
				item.Selected = true;
			}
			else
			{
				item.Selected = false;
			}
		}
	}
}
