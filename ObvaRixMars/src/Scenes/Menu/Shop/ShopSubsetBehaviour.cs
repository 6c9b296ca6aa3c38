/*
 * Empty marker component with no fields or behaviour.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopSubsetBehaviour : MonoBehaviour
    {
    }
}
