using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// GameObjects' Active and NotActive called on an array, as the views write them
    /// (new[] {a, b}.Active()); a params parameter cannot take this, so they sit here.
    /// </summary>
    public static class GameObjectsExtensions
    {
        public static void Active(this GameObject[] objects)
        {
            GameObjects.Active(objects);
        }

        public static void NotActive(this GameObject[] objects)
        {
            GameObjects.NotActive(objects);
        }

        public static void Active(this MonoBehaviour[] objects)
        {
            GameObjects.Active(objects);
        }

        public static void NotActive(this MonoBehaviour[] objects)
        {
            GameObjects.NotActive(objects);
        }
    }
}
