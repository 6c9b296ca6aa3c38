using UnityEngine;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.Skins;

namespace ObvaRix.Mars.Behaviours.Actor
{
    using EngineActor = ObvaRix.Mars.Engine.Models.World.Actor;

    /// <summary>
    /// The character's root: who it is for this client (self, ally), its hand for held items,
    /// and whether the last frame left it out (occluded). Initialize starts the character's other
    /// behaviours.
    /// </summary>
    public class ActorBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform rightHandTransform;

        public Transform RightHandTransform => rightHandTransform;

        public bool Self { get; private set; }

        public bool Ally { get; private set; }

        public bool Occluded { get; private set; }

        /// <summary>
        /// Must run before Start: the inventory reads its overlap flag there. The noise ids are
        /// the object name, so the repository can drop this character's receiver on a kill and
        /// an emitter never hears itself.
        /// </summary>
        public void Initialize(EngineActor engineActor, Db db, bool isLocal, bool withInput, bool ally = false)
        {
            Self = isLocal;
            Ally = ally;

            var id = engineActor.ObjectName();
            var noiseInput = GetComponent<NoiseInputBehaviour>();
            noiseInput.SetId(id);
            GetComponent<NoiseOutputBehaviour>().SetId(id);
            if (isLocal && null != NoiseRepositoryBehaviour.Instance)
            {
                NoiseRepositoryBehaviour.Instance.Add(noiseInput);
            }

            GetComponent<ActorTransformBehaviour>().Initialize(db.FindActorDef(engineActor.Identity));
            GetComponent<ActorInventoryBehaviour>().Initialize(db, withInput);
        }

        public void ApplyOutfit(HiveActor hiveActor)
        {
            GetComponent<ActorSkinBehaviour>().Apply(ActorSkin.From(hiveActor));
        }

        /// <summary>
        /// An occluded character is not drawn; when it comes back it is put where the frame says.
        /// </summary>
        public void SetOccluded(bool isOccluded, Orientation orientation)
        {
            Occluded = isOccluded;
            foreach (var render in GetComponentsInChildren<Renderer>(true))
            {
                render.enabled = !isOccluded;
            }

            if (!isOccluded && null != orientation)
            {
                GetComponent<ActorTransformBehaviour>().Snap(orientation);
            }
        }
    }
}
