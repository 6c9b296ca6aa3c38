// Part of the Unity engine stand-in: UnityEngine.Physics, queries over the enabled colliders of active
// GameObjects, each taken as a sphere (see Collider).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        private static readonly HashSet<(int, int)> IgnoredLayers = new HashSet<(int, int)>();

        /// <summary>Bodies do not collide here (there is no physics step): the pairs of layers set to ignore each other are only kept.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) IgnoredLayers.Add(pair);
            else IgnoredLayers.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            IgnoredLayers.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Cast(start, end, layerMask, out _);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) => Cast(start, end, ~0, out hitInfo);

        /// <summary>The first collider that the segment passes through, nearest the start.</summary>
        private static bool Cast(Vector3 start, Vector3 end, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var line = end - start;
            var length = line.magnitude;
            var best = float.MaxValue;
            foreach (var c in Colliders(layerMask))
            {
                var centre = c.transform.position;
                var along = length > 0f ? Mathf.Clamp(Vector3.Dot(centre - start, line / length), 0f, length) : 0f;
                var nearest = length > 0f ? start + line / length * along : start;
                if (Vector3.Distance(nearest, centre) <= c.radius && along < best)
                {
                    best = along;
                    hitInfo = new RaycastHit { point = nearest, collider = c };
                }
            }

            return hitInfo.collider != null;
        }

        private static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
    }
}
