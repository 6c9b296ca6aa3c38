/*
 * Fills a skin grid from an array by reusing the existing child tiles, hiding any that are not
 * needed, and instantiating the prefab for skins beyond them. For example, with 5 tiles and 7
 * skins, the 5 tiles are refilled and 2 more are created; with 3 skins, 3 are filled and 2 are
 * hidden. A null array leaves the grid untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Skins;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
	public class SkinsCollectionBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject itemSkinPrefab;

		public void UpdateValue(Skin[] value)
		{
			if (value != null)
			{
				var skinItemers = new Queue<Skin>(value);

				// Passing true includes inactive tiles, so tiles hidden by an earlier call are
				// reused.
				var itemBehaviours = gameObject.GetComponentsInChildren<SkinItemBehaviour>(true);

				foreach (var skinItemBehaviour in itemBehaviours)
				{
					var canItem = skinItemers.Count > 0;
					// Clearing first means a hidden tile keeps no skin and is resynced as
					// unselected.
					skinItemBehaviour.SetSkin(null);
					skinItemBehaviour.gameObject.SetActive(canItem);

					if (canItem)
					{
						skinItemBehaviour.SetSkin(skinItemers.Dequeue());
					}
				}

				foreach (var skin in skinItemers)
				{
					var gameObject = Instantiate(itemSkinPrefab, this.gameObject.transform, false);
					var skinItem = gameObject.GetComponent<SkinItemBehaviour>();
					skinItem.SetSkin(skin);
				}
			}
		}
	}
}
