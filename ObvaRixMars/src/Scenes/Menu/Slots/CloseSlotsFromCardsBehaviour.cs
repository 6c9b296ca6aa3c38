/*
 * When this object is disabled, closes card info popups: through the assigned reflector's tiles if
 * one is set, otherwise through InfoSlotBehaviour's static close-all.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CloseSlotsFromCardsBehaviour : MonoBehaviour
    {
        [SerializeField]
        private CardsReflectorBehaviour cardsReflectorBehaviour;

        private void OnDisable()
        {
            if (cardsReflectorBehaviour != null)
            {
                cardsReflectorBehaviour.CloseAllInfo();
            }
            else
            {
                InfoSlotBehaviour.CloseAllInfoSlot();
            }
        }
    }
}
