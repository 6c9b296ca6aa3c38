/*
 * Exposes a parameterless instance method that forwards to the static
 * InfoSlotBehaviour.CloseAllInfoSlot, so the call can be bound to a component.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Scenes.Menu.Slots;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class CloseInfoSlotsBehaviour : MonoBehaviour
	{
		[UsedImplicitly]
		public void CloseAllInfoSlot()
		{
			InfoSlotBehaviour.CloseAllInfoSlot();
		}
	}
}
