/*
 * Keeps a singleton list of noise inputs and answers range queries over it. The first instance to
 * run Awake becomes Instance, and any later one removes only its own component. The list can be
 * rebuilt from the scene, grown, or trimmed by id, and Find filters it by distance and by emitter
 * identity.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Noise
{
    public class NoiseRepositoryBehaviour : MonoBehaviour
    {
        private List<NoiseInputBehaviour> inputs = new List<NoiseInputBehaviour>();
        public static NoiseRepositoryBehaviour Instance { get; private set; }

        [UsedImplicitly]
        private void Awake()
        {
            if (null != Instance && this != Instance)
            {
                // Destroy(this) removes only this component, not the GameObject it sits on.
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        public void Refresh()
        {
            // Replaces the whole list with the NoiseInputBehaviour components that
            // FindObjectsOfType returns, discarding earlier Add calls.
            inputs = new List<NoiseInputBehaviour>(FindObjectsOfType<NoiseInputBehaviour>());
        }

        public void Add(NoiseInputBehaviour inputBehaviour)
        {
            // No duplicate check is made, so an input added twice is returned twice by Find.
            inputs.Add(inputBehaviour);
        }

        public void Remove(string inputId)
        {
            // Removes every entry with this id, since ids are not required to be unique.
            inputs.RemoveAll(i => i.Id == inputId);
        }

        public List<NoiseInputBehaviour> Find(float radius, NoiseOutputBehaviour source)
        {
            var origin = source.transform.position;
            var id = source.Id;
            // Distance must be strictly below the radius. Each input's GameObject must also carry
            // a NoiseOutputBehaviour, whose Id is compared so that an emitter does not hear inputs
            // sharing its id.
            return inputs.Where(behaviour => 
                Vector3.Distance(behaviour.transform.position, origin) < radius
                && behaviour.GetComponent<NoiseOutputBehaviour>().Id != id
            ).ToList();
        }
    }
}
