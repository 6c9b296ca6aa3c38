/*
 * Keeps a zone outline at a width of 3 divided by the object's x scale, e.g. 0.05 at x scale 60;
 * the width stays zero until UpdateLineWidth sets a flat width curve.
 */
namespace ObvaRix.Mars.Behaviours.Zone
{
    using UnityEngine;

    public class ZoneLineRender : MonoBehaviour
    {
        private const float LineWidth = 3.0f;

        private const int SegmentsCount = 64;

        [SerializeField] private LineRenderer line;

        private void Start()
        {
            line.startWidth = 0.0f;
            line.endWidth = 0.0f;
        }

        public void UpdateLineWidth()
        {
            var width = LineWidth / transform.localScale.x;

            var widthCurve = new AnimationCurve();
            widthCurve.AddKey(0, width);
            widthCurve.AddKey(1, width);

            line.widthCurve = widthCurve;
        }
    }
}
