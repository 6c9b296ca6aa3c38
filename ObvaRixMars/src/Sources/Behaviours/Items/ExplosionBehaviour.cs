/*
 * Draws two circles for a timed blast: the blast circle is set at once to the full diameter, and
 * the timer circle grows from zero to that size over the given time. DrawCircles starts the growth
 * coroutine and keeps its handle. CleanCircles uses that handle to stop the coroutine and hide
 * both circles, so it does nothing until DrawCircles has run.
 */
using System.Collections;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class ExplosionBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform blastCircle;

        [SerializeField]
        private Transform timerCircle;
        
        /// <summary>
        /// Handle of the running growth coroutine. While it is null, CleanCircles returns without
        /// touching the circles.
        /// </summary>
        private IEnumerator drawCircleRoutine;
        
        public void DrawCircles(float time, float radius)
        {
            // The radius is doubled to a diameter, so a radius of 3 passes 6 to
            // RichNumber.ToVector3.
            var blastCircleScale = RichNumber.ToVector3(radius * 2);
            
            blastCircle.localScale = blastCircleScale;
            timerCircle.localScale = Vector3.zero;
            
            drawCircleRoutine = Draw(time, radius * 2);
            StartCoroutine(drawCircleRoutine);
        }

        public void CleanCircles()
        {
            if (null == drawCircleRoutine)
            {
                return;
            }
            
            StopCoroutine(drawCircleRoutine);
            drawCircleRoutine = null;
            blastCircle.localScale = Vector3.zero;
            timerCircle.localScale = Vector3.zero;
        }

        private IEnumerator Draw(float time, float radius)
        {
            var timer = 0f;
            var step = time / 1.75f;
            // A destroyed Unity object compares equal to null, so the loop ends early if the timer
            // circle is destroyed mid-growth.
            while (timer < time && null != timerCircle)
            {
                timer += Time.deltaTime;

                // Mathf.Lerp clamps its fraction. With time 2 and diameter 6, timer 1 gives scale
                // 3, and the last frame's overshoot past 2 still gives 6.
                var currentScale = Mathf.Lerp(0f, radius, timer / time);
                timerCircle.localScale = RichNumber.ToVector3(currentScale);
                
                yield return null;
            }

            // Frame steps rarely land exactly on time, so the circle is snapped to full size. With
            // time 0 the loop is skipped and this is the only step.
            if (null != timerCircle)
            {
                timerCircle.localScale = RichNumber.ToVector3(radius);
            }
        }
    }
}
