/*
 * Spawns a spray decal prefab above a game position and reveals it by animating a shader
 * threshold. Render picks the sprite whose index in sprayIds matches the given id, since
 * sprayOverlays and sprayIds are parallel arrays. It places the decal at a height found by a short
 * downward line cast and passes the sprite to the prefab's SprayRenderBehaviour. It then starts
 * DoDraw on that renderer's material.
 */
using System;
using System.Collections;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Packets;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class SprayBehaviour : MonoBehaviour
    {
        private const float DrawingTime = 0.5f;
        private const string ShaderDrawKey = "_Threshold";

        /// <summary>
        /// Lift above the surface hit, so the decal sits just over the ground.
        /// </summary>
        private const float SprayPositionOverlay = 0.01f;
        /// <summary>
        /// Floor for the height, used when nothing is hit or the hit point lies lower.
        /// </summary>
        private const float MinSprayPositionY = 0.1f;

        [SerializeField]
        private GameObject sprayBasePrefab;

        [SerializeField]
        private Sprite[] sprayOverlays;

        [SerializeField]
        private string[] sprayIds;
        
        public GameObject Render(Position position, string sprayId)
        {
            // The same one-unit forward shift is applied to the line-cast origin in
            // CalculateYPosition, so the height is measured where the decal lands.
            Vector3 topOffset = Vector3.forward;
            
            var sprayPostion = new Vector3(position.x, CalculateYPosition(position), position.z) + topOffset;
            var spray = Object.Instantiate(sprayBasePrefab, sprayPostion, transform.rotation);

            var renderer = spray.GetComponent<SprayRenderBehaviour>();
            // Takes the index of the first id equal to sprayId and reads the sprite at that index.
            var overlay = sprayOverlays[Array.FindIndex(sprayIds, sId => sId == sprayId)];
            renderer.Initialize(overlay);

            // Renderer.material returns this renderer's own material instance, so the threshold
            // animation affects only this spray.
            var sprayMaterial = renderer.SpriteRenderer.material;
            StartCoroutine(DoDraw(sprayMaterial));

            return spray;
        }

        private IEnumerator DoDraw(Material sprayMaterial)
        {
            var currentTime = 0f;
            // The threshold starts at 1 and falls linearly to 0 over DrawingTime. At 0.25 s the
            // value is 0.5. Lerp clamps, so the value reaches exactly 0 once 0.5 s have passed,
            // and the loop ends.
            sprayMaterial.SetFloat(ShaderDrawKey, 1f);

            while (sprayMaterial.GetFloat(ShaderDrawKey) > 0f)
            {
                var step = currentTime / DrawingTime;
                sprayMaterial.SetFloat(ShaderDrawKey, Mathf.Lerp(1f, 0f, step));
                currentTime += Time.deltaTime;

                yield return null;
            }
        }

        private float CalculateYPosition(Position position)
        {
            var spryPosition = position.ToVector() + Vector3.forward;
            var height = MinSprayPositionY;

            // The cast runs one unit straight down from the position's own height, so only a
            // surface within that unit sets the height.
            if (Physics.Linecast(spryPosition, spryPosition - Vector3.up, out var hit))
            {
                height = hit.point.y + SprayPositionOverlay;
            }

            // For example, a hit at y -2 gives -1.99, which is raised to 0.1.
            return Mathf.Max(height, MinSprayPositionY);
        }
    }
}
