/*
 * Animates a circular zone and its inner area from the current center and diameter toward the next
 * ones carried by Squeeze data. Render names the objects and sets the shrink duration, Adjust
 * stores the current and next position and scale and refreshes line widths, and FixedUpdate
 * interpolates between them. FrameSync restarts the interpolation from the current state when the
 * shown size drifts more than 15% from it.
 */
namespace ObvaRix.Mars.Behaviours.Zone
{
    using JetBrains.Annotations;
    using UnityEngine;

    using Engine.Models;
    using Engine.Models.Packets;

    using Scenes.Hive;

    public class ZoneBehaviour : MonoBehaviour
    {
        public const float ScaleDeltaMin = 0.85f;
        public const float ScaleDeltaMax = 1.15f;

        [SerializeField] private GameObject innerArea;

        private Vector3 currentPosition;
        private Vector3 currentScale;

        private Vector3 nextPosition;
        private Vector3 nextScale;

        private float shrinkTime;

        private float startTime;

        private Vector3 startPosition;

        private Vector3 startScale;

        private ZoneLineRender lineRenderer;
        private ZoneLineRender innerLineRenderer;

        [UsedImplicitly]
        private void Awake()
        {
            lineRenderer = GetComponent<ZoneLineRender>();
            // The inner area must carry its own ZoneLineRender, since Adjust calls it whenever
            // innerArea is set.
            innerLineRenderer = innerArea.GetComponent<ZoneLineRender>();
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            // Runs while the shown scale differs from currentScale; progress is time since
            // startTime over shrinkTime, e.g. 5 s into a 20 s shrink gives 0.25.
            if (transform.localScale != currentScale)
            {
                var distCovered = Time.time - startTime;
                var fracJourney = distCovered / shrinkTime;

                transform.position = Vector3.Lerp(startPosition, nextPosition, fracJourney);
                transform.localScale = Vector3.Lerp(startScale, nextScale, fracJourney);

                FrameSync();
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (null != innerArea)
            {
                Destroy(innerArea);
            }
        }

        private void FrameSync()
        {
            // Ratio of shown to current x scale: 40 against 50 gives 0.8, below 0.85, so the zone
            // snaps to the current center and scale and restarts with HiveUiBehaviour.Timer
            // divided by 1000 as the duration.
            var currentScaleDelta = transform.localScale.x / currentScale.x;
            if (currentScaleDelta > ScaleDeltaMax || currentScaleDelta < ScaleDeltaMin)
            {
                transform.position = startPosition = currentPosition;
                transform.localScale = startScale = currentScale;
                startTime = Time.time;
                shrinkTime = HiveUiBehaviour.Timer / 1000.0f;
            }
        }

        public void EnableZone(bool isEnable)
        {
            gameObject.SetActive(isEnable);
            innerArea.SetActive(isEnable);
        }

        public void Render(Stage stage, [CanBeNull] Stage nextStage)
        {
            name = $"wx:stage:{stage.Id}";
            // With no next stage the inner area is named with "last" instead of an id.
            innerArea.name = $"wx:stage:inner:{nextStage?.Id ?? "last"}";

            // The duration is EndsAfter minus ShrinksAfter, and startTime marks the start of the
            // interpolation.
            shrinkTime = stage.EndsAfter - stage.ShrinksAfter;
            startTime = Time.time;
        }

        public void Adjust(Squeeze squeeze)
        {
            // Radii become diameters on x and z, e.g. radius 25 gives scale 50; a null Center or
            // NextCenter keeps the earlier position.
            var diameter = squeeze.Radius * 2.0f;
            var nextDiameter = squeeze.NextRadius * 2.0f;

            if (null != squeeze.Center)
            {
                currentPosition = squeeze.Center.ToVector();
            }

            if (null != squeeze.NextCenter)
            {
                nextPosition = squeeze.NextCenter.ToVector();
            }

            currentScale = new Vector3(diameter, 0.1f, diameter);
            nextScale = new Vector3(nextDiameter, 1.0f, nextDiameter);

            // Line widths are refreshed after scaling because ZoneLineRender divides by the
            // object's new x scale.
            if (null != innerArea)
            {
                innerArea.transform.localScale = nextScale;
                innerArea.transform.position = nextPosition;
                innerLineRenderer.UpdateLineWidth();
            }

            lineRenderer.UpdateLineWidth();
        }
    }
}
