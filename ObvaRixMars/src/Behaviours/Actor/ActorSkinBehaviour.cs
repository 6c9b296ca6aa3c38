using System;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.Skins;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Dresses a character: each part group holds one child object per look, and a skin shows the
    /// child it names with the material it names (Resources "Materials/Actor/{name}Material").
    /// </summary>
    public class ActorSkinBehaviour : MonoBehaviour
    {
        private const string MaterialsPath = "Materials/Actor/";
        private const string MaterialPostfix = "Material";

        [SerializeField] private Transform headParts;
        [SerializeField] private Transform headSubParts;
        [SerializeField] private Transform bodyParts;
        [SerializeField] private Transform legsParts;
        [SerializeField] private Transform backpackParts;
        [SerializeField] private Transform suitParts;

        private Transform[] groups;

        public bool Initialized => null != groups;

        public void Initialize()
        {
            groups = new[] {headParts, headSubParts, bodyParts, legsParts, backpackParts, suitParts};
        }

        /// <summary>
        /// The first look of every part and no suit.
        /// </summary>
        public void ApplyDefaults()
        {
            if (!Initialized)
            {
                Initialize();
            }

            foreach (var group in groups)
            {
                if (null == group)
                {
                    continue;
                }

                var index = 0;
                foreach (Transform part in group)
                {
                    part.gameObject.SetActive(0 == index++ && group != suitParts && group != headSubParts);
                }
            }
        }

        /// <summary>
        /// A skin that could not be read (null) leaves the defaults on. A suit replaces body and
        /// legs, and the head too unless the suit leaves it.
        /// </summary>
        public void Apply([CanBeNull] ActorSkin skin)
        {
            ApplyDefaults();
            if (null == skin)
            {
                return;
            }

            Show(headParts, Read(() => skin.HeadObject), Read(() => skin.HeadMaterial));
            Show(headSubParts, Read(() => skin.HeadSubObject), Read(() => skin.HeadSubMaterial));
            Show(bodyParts, Read(() => skin.BodyObject), Read(() => skin.BodyMaterial));
            Show(legsParts, Read(() => skin.LegsObject), Read(() => skin.LegsMaterial));
            Show(backpackParts, skin.BackpackObject, skin.BackpackMaterial);

            var suit = skin.SuitObject;
            if (null != suit)
            {
                Show(suitParts, suit, null);
                Show(bodyParts, null, null);
                Show(legsParts, null, null);
                if (!skin.SuitHeadEnabled)
                {
                    Show(headParts, null, null);
                    Show(headSubParts, null, null);
                }
            }
        }

        /// <summary>
        /// Shows only the child named objectName (none for null) and gives it the material.
        /// </summary>
        private static void Show(Transform group, [CanBeNull] string objectName, [CanBeNull] string materialName)
        {
            if (null == group)
            {
                return;
            }

            var material = null != materialName
                ? Resources.Load<Material>(MaterialsPath + materialName + MaterialPostfix)
                : null;
            foreach (Transform part in group)
            {
                var shown = part.name == objectName;
                part.gameObject.SetActive(shown);
                if (shown && null != material)
                {
                    foreach (var render in part.GetComponentsInChildren<Renderer>(true))
                    {
                        render.material = material;
                    }
                }
            }
        }

        /// <summary>
        /// The part accessors of a skin throw when their part did not parse; that part is left off.
        /// </summary>
        [CanBeNull]
        private static string Read(Func<string> part)
        {
            try
            {
                return part();
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }
    }
}
