/*
 * Broadcasts a noise to nearby receivers. Emit asks the repository singleton for inputs within a
 * radius equal to the strength, and it passes each one a single shared argument object.
 */
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Noise
{
    public class NoiseOutputBehaviour : MonoBehaviour
    {
        public const float MinDistance = 12f;

        [SerializeField] private string id = "unknown-output";

        public void Emit(string outputId, float outputStrength)
        {
            var repository = NoiseRepositoryBehaviour.Instance;
            // Strength is used directly as a world-space distance, so a strength of 15 reaches
            // inputs less than 15 units away.
            var targets = repository.Find(outputStrength, this);
            if (!targets.IsNullOrEmpty())
            {
                // The args carry the outputId parameter, not this component's own Id.
                var args = new NoiseInputBehaviour.NoiseInputArgs(outputId, outputStrength, gameObject.transform);
                foreach (var target in targets)
                {
                    target.Next(args);
                }
            }
        }

        public void SetId(string outputId)
        {
            id = outputId;
        }

        public string Id
        {
            get { return id; }
        }
    }
}
