/*
 * Holds one scene-wide instance that exposes inspector-assigned parent objects for the bullet,
 * bullet effect and step pools, plus settable ObjectBuffer slots that this class never fills
 * itself, so other code must assign them before reading.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Buffers
{
    public class SharedBuffersBehaviour : MonoBehaviour
    {
        public static SharedBuffersBehaviour Instance { get; private set; }
        
        [SerializeField] private GameObject bulletBufferParent;
        [SerializeField] private GameObject bulletEffectBufferParent;
        [SerializeField] private GameObject stepsBufferParent;

        [UsedImplicitly]
        private void Awake()
        {
            // A second copy removes only its own component, not its GameObject, and leaves the
            // first Instance in place.
            if (null != Instance && this != Instance)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;    
            }
        }

        public GameObject BulletBufferParent { get { return bulletBufferParent; } }
        public GameObject BulletEffectBufferParent { get { return bulletEffectBufferParent; } }
        public GameObject StepsBufferParent { get { return stepsBufferParent; } }
		
        public ObjectBuffer BulletBuffer { get; set; }
        public ObjectBuffer BulletEffectBuffer { get; set; }
        public ObjectBuffer RightStepsBuffer { get; set; }
        public ObjectBuffer LeftStepsBuffer { get; set; }
    }
}
