using UnityEngine;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Models.Skins;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// The body left where a character was killed: dressed as the character was, and thrown by
    /// its hips.
    /// </summary>
    public class ActorRagdollBehaviour : MonoBehaviour
    {
        [SerializeField] private Rigidbody hips;

        public Rigidbody Hips => hips;

        public void ApplyOutfit(HiveActor hiveActor)
        {
            GetComponent<ActorSkinBehaviour>().Apply(ActorSkin.From(hiveActor));
        }
    }
}
