/*
 * Extension methods over Actor for death checks, naming, armor-aware damage and inventory views
 * that combine Doll entries with the Inventory list. InventoryDistinct collapses inventory items
 * by definition and skips anything already represented on the doll. CalculateInventorySize adds
 * that count to the number of doll entries holding an item. Both inventory methods look up item
 * definitions through db.FindItemDef, so they need the db argument.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
	public static class ActorExtensions
	{
		/// <summary>
		/// Health at or below zero counts as dead, so damage that drives Health negative still
		/// reads as dead.
		/// </summary>
		public static bool Dead(this Actor actor)
		{
			return actor.Health <= 0;
		}

		public static string ObjectName(this Actor actor)
		{
			return "wx:actor:" + actor.Identity;
		}

		public static int CalculateInventorySize(this Actor actor, Db db)
		{
			var phDollCount = actor.Doll.IsNullOrEmpty() ? 0 : actor.Doll.Count(entry => entry.Item != null);
			var inventoryCount = actor.InventoryDistinct(db).CountSafe();

			return phDollCount + inventoryCount;
		}

		public static IEnumerable<KeyValuePair<byte, Item>> DollWeaponList(this Actor actor)
		{
			var doll = actor.Doll ?? new List<DollItem>();
			// A slot with no matching doll entry still produces a pair, and that pair's Item is
			// null.
			var phDoll = doll.FirstOrDefault(i => i.DollType == ActorDefines.DollWeapon);
			var shDoll = doll.FirstOrDefault(i => i.DollType == ActorDefines.DollWeapon2);
			var dollWeapons = new List<KeyValuePair<byte, Item>>
			{
				new KeyValuePair<byte, Item>(ActorDefines.DollWeapon, phDoll?.Item),
				new KeyValuePair<byte, Item>(ActorDefines.DollWeapon2, shDoll?.Item)
			};
			
			return dollWeapons
				.Where(e => e.Key == 1 || e.Key == 8)
				.OrderBy(e => e.Key)
				.ToList();
		}

		public static void Damage(this Actor actor, int damageValue, bool isAbsolute = false)
		{
			// Absolute damage bypasses armor and is taken straight off Health.
			if (isAbsolute)
			{
				actor.Health -= damageValue;
				return;
			}
			
			if (actor.Armor >= 0)
			{
				// Armor soaks damage up to its value. For example, 10 damage against 4 armor
				// leaves armor at 0 and takes 6 health, while 3 damage against 4 armor leaves
				// armor at 1 and health unchanged.
				var wasAbsorbed = damageValue > actor.Armor ? actor.Armor : damageValue;
				var wasDamaged = damageValue > actor.Armor ? damageValue - actor.Armor : 0;

				actor.Armor -= wasAbsorbed;
				actor.Health -= wasDamaged;
				return;
			}
			// Negative armor absorbs nothing, so the full value hits Health.
			actor.Health -= damageValue;
		}

		public static List<Item> InventoryDistinct(this Actor actor, Db db)
		{
			var buffer = new List<Item>();

			var doll = actor.Doll ?? new List<DollItem>();
			var inventory = actor.Inventory ?? new List<Item>();
			
			inventory
				.ForEach(item =>
				{					
					var itemDef = db.FindItemDef(item);
					// Items without a definition are left out entirely.
					if (itemDef == null)
						return;
					
					// An item is dropped when a doll entry holds the same item Id, or when a doll
					// item shares its definition and is stackable.
					var existAtPhDoll = doll.Any(dollItem => dollItem.Item != null && dollItem.Item.Id == item.Id);
					var existAtShDoll = doll
						.Where(p => p.Item != null)
						.Any(dollItem =>
						{
							var dollItemDef = dollItem.Item != null ? db.FindItemDef(dollItem.Item) : null;
						
							return dollItemDef != null && dollItemDef.Id == itemDef.Id && dollItem.Item.Stackable(db);
						});
					if (existAtPhDoll || existAtShDoll)
						return;
					
					// All returns true on an empty buffer, so the first valid item is always kept.
					// Later items are kept only when their definition differs from every buffered
					// item's definition.
					var itemIsNotInBuffer = buffer.All(i =>
					{
						var defInBuffer = db.FindItemDef(i);
						return defInBuffer != null && defInBuffer.Id != itemDef.Id;
					});
					// Weapon-kind items skip the duplicate check, so several items of one weapon
					// definition can all appear.
					var isWeaponItem = itemDef.Kind == "weapon";
					
					if (isWeaponItem || itemIsNotInBuffer)
						buffer.Add(item);
				});
			
			return buffer;
		}
	}
}
