/*
 * Moves a bullet in a straight line from start to target at a random speed between 40 and 60,
 * placing it each frame by the time elapsed since Init.
 */
namespace ObvaRix.Mars.Behaviours
{
    using UnityEngine;

    public class SimpleBulletBehaviour : MonoBehaviour
    {
        private const float DefaultSpeedMin = 40f;

        private const float DefaultSpeedMax = 60f;

        private Vector3 start;

        private Vector3 target;

        private bool isInitialized;

        private float startTime;

        private float journeyLength;

        private float currentSpeed;

        private void Update()
        {
            if (!isInitialized) return;

            // For example, 1 s at speed 50 over 100 units gives 0.5; Lerp clamps at 1, so the
            // bullet stops on the target.
            var distCovered = (Time.time - startTime) * currentSpeed;
            var fracJourney = distCovered / journeyLength;

            transform.position = Vector3.Lerp(start, target, fracJourney);
        }

        private void OnCollisionEnter(Collision other)
        {
        }

        public void Init(Vector3 oPos, Vector3 tPos)
        {
            // One random vertical offset is added to both ends, so the path moves up or down but
            // keeps its direction.
            Vector3 randPosDiff = new Vector3(0, Random.Range(-0.25f, 0.25f), 0);
            transform.LookAt(tPos);
            start = oPos + randPosDiff;
            target = tPos + randPosDiff;

            startTime = Time.time;
            journeyLength = Vector3.Distance(oPos, tPos);
            currentSpeed = Random.Range(DefaultSpeedMin, DefaultSpeedMax);

            isInitialized = true;
        }

        /// <summary>
        /// Travel time in seconds, e.g. 100 units at speed 50 gives 2.
        /// </summary>
        public float GetTime => journeyLength / currentSpeed;
    }
}
