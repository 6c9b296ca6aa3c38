/*
 * Floating hit label: Init puts the text at a random offset, sets its text, colour, size and
 * animator flag, and sets a target farther out sideways and one unit higher. Update then eases the
 * label toward that target every frame and turns it to face the camera. Init relies on the Text
 * and Animator that Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class DamageUiBehaviour : MonoBehaviour
    {
        private const int DefaultFontSize = 34;
        private const int DeltaFontSize = 4;
        private const float DamageIndicatorDistance = 0.4f;
        private const string DamageAnimationTypeKey = "isLong";
        private const float DefaultSize = 0.01f;

        private float speed = 2; 
        private float distance = 2.5f;
        private Vector3 overlay = new Vector3(0f, 1f, 0f);
        private Vector3 startPosition;
        private Vector3 nextPosition;

        private Text text;
        private Animator animator;
        
        private Transform cameraTransform;

        public void Init(Transform camera, string value, Color color, bool isCritical, bool isMiss = false)
        {
            var horizontalOffset = Random.Range(-1f, 1f);
            var verticalOffset = Random.Range(-2f, 0f);

            // Offsets inside ±0.4 are pushed outward, so 0.1 becomes 0.5 and -0.3 becomes -0.7.
            if (horizontalOffset > 0 && horizontalOffset < DamageIndicatorDistance)
            {
                horizontalOffset += DamageIndicatorDistance;
            }

            if (horizontalOffset < 0 && horizontalOffset > -DamageIndicatorDistance)
            {
                horizontalOffset -= DamageIndicatorDistance;
            }
            
            startPosition = new Vector3(horizontalOffset, verticalOffset, 1f);
            // With start x 0.5 and distance 2.5, the target x is 1.25.
            nextPosition = new Vector3(startPosition.x * distance, startPosition.y, startPosition.z) + overlay;

            transform.localPosition = startPosition - camera.transform.forward;
            transform.localScale = new Vector2(-DefaultSize, DefaultSize);
            
            text.text = value;
            text.color = color;
            // Critical gives 38, miss gives 30, and anything else gives 34. If both flags are set,
            // critical wins.
            text.fontSize = isCritical ? DefaultFontSize + DeltaFontSize : isMiss ? DefaultFontSize - DeltaFontSize  : DefaultFontSize;
            
            animator.SetBool(DamageAnimationTypeKey, isCritical);
            
            cameraTransform = camera;
        }
        
        private void Awake()
        {
            text = GetComponent<Text>();
            animator = GetComponent<Animator>();
        }

        private void Update()
        {
            var step = speed * Time.deltaTime;
            
            // The Lerp uses a fixed fraction of the remaining gap each frame, so the label slows
            // down as it nears the target.
            transform.localPosition = Vector3.Lerp(transform.localPosition, nextPosition, step);
            
            // Until Init runs, the label only moves.
            if (null != cameraTransform)
            {
                transform.LookAt(cameraTransform);    
            }
        }
    }
}
