/*
 * Exposes a weapon's assigned transforms and skinned mesh, remembers the Item it stands for, and
 * can reset its root transform and switch it to an active look.
 */
namespace ObvaRix.Mars.Behaviours.Items
{
    using UnityEngine;

    using Engine.Models.Commons;

    public class WeaponBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform rootTransform;

        [SerializeField] private Transform outputTransform;

        [SerializeField] private SkinnedMeshRenderer skinnedMesh;

        [SerializeField] private Material activeMaterial;
        [SerializeField] private GameObject blobImage;
        
        public Transform RootTransform => rootTransform;

        public Transform OutputTransform => outputTransform;

        public SkinnedMeshRenderer SkinnedMesh => skinnedMesh;

        public Item CurrentItem { get; private set; }

        public void Initialize(Item item)
        {
            CurrentItem = item;
        }

        /// <summary>
        /// The root gets zero local position, identity rotation and unit scale only when it is
        /// assigned; skinnedMesh and blobImage are used without checks, so both must be set, and
        /// blobImage is shown only when isTrap is true.
        /// </summary>
        public void SetRootColliderEnabled(bool isTrap = false)
        {
            if (null != rootTransform)
            {
                rootTransform.localPosition = Vector3.zero;
                rootTransform.localRotation = Quaternion.identity;
                rootTransform.localScale = Vector3.one;
            }

            skinnedMesh.material = activeMaterial;
            blobImage.SetActive(isTrap);
        }
    }
}
