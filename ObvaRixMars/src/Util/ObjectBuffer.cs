using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// A pool of at most size copies of a prefab: Destroy hands a copy back, hidden, for the next
    /// Instantiate, and Instantiate gives null while every copy is in use.
    /// </summary>
    public class ObjectBuffer
    {
        private readonly GameObject prefab;
        private readonly int size;
        private readonly List<GameObject> objects = new List<GameObject>();
        private readonly List<GameObject> free = new List<GameObject>();

        public ObjectBuffer(GameObject prefab, int size)
        {
            this.prefab = prefab;
            this.size = size;
        }

        /// <summary>
        /// Makes every copy now, hidden, so that none is made while playing.
        /// </summary>
        public void Fill()
        {
            Forget();
            while (objects.Count < size)
            {
                var copy = Object.Instantiate(prefab);
                copy.SetActive(false);
                objects.Add(copy);
                free.Add(copy);
            }
        }

        public GameObject Instantiate()
        {
            Forget();
            GameObject copy;
            if (free.Count > 0)
            {
                copy = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else if (objects.Count < size)
            {
                copy = Object.Instantiate(prefab);
                objects.Add(copy);
            }
            else
            {
                return null;
            }

            copy.SetActive(true);
            return copy;
        }

        public GameObject Instantiate(Transform parent)
        {
            var copy = Instantiate();
            copy?.transform.SetParent(parent, false);
            return copy;
        }

        public GameObject Instantiate(Vector3 position, Quaternion rotation)
        {
            return Instantiate(position, rotation, null);
        }

        public GameObject Instantiate(Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Instantiate();
            if (copy != null)
            {
                copy.transform.SetParent(parent);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }

            return copy;
        }

        /// <summary>
        /// A copy goes back to the pool; an object that is not one is destroyed.
        /// </summary>
        public void Destroy(GameObject gameObject)
        {
            if (!objects.Contains(gameObject))
            {
                Object.Destroy(gameObject);
                return;
            }

            if (!free.Contains(gameObject))
            {
                gameObject.SetActive(false);
                free.Add(gameObject);
            }
        }

        public void Destroy(MonoBehaviour host, GameObject gameObject, float delay)
        {
            host.StartCoroutine(DestroyAfter(gameObject, delay));
        }

        public void Clear()
        {
            foreach (var copy in objects)
            {
                Object.Destroy(copy);
            }

            objects.Clear();
            free.Clear();
        }

        private IEnumerator DestroyAfter(GameObject gameObject, float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy(gameObject);
        }

        /// <summary>
        /// Drops the copies destroyed elsewhere, with a parent or a scene.
        /// </summary>
        private void Forget()
        {
            objects.RemoveAll(copy => copy == null);
            free.RemoveAll(copy => copy == null);
        }
    }
}
