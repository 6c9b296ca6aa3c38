/*
 * Gathers references to the behaviour components on one actor GameObject into a single object, so
 * that callers can reach every part of the actor through one handle instead of looking each
 * component up again.
 */
using UnityEngine;
using ObvaRix.Mars.Behaviours.Noise;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorBehaviours
    {
        /// <summary>
        /// The setters are private, so the only way these properties get values is through the
        /// object initializer in NewInstance.
        /// </summary>
        public ActorBehaviour ActorBehaviour { get; private set; }
        public ActorTransformBehaviour ActorTransformBehaviour { get; private set; }
        public ActorWeaponBehaviour ActorWeaponBehaviour { get; private set; }
        public ActorInventoryBehaviour ActorInventoryBehaviour { get; private set; }
        public ActorVisibilityBehaviour ActorVisibilityBehaviour { get; private set; }
        public ActorCrouchBehaviour ActorCrouchBehaviour { get; private set; }
        public ActorMeleeBehaviour ActorMeleeBehaviour { get; private set; }
        public ActorThrowBehaviour ActorThrowBehaviour { get; private set; }
        public ActorTrapBehaviour ActorTrapBehaviour { get; private set; }
        public NoiseInputBehaviour NoiseInputBehaviour { get; private set; }
        public ActorSkinBehaviour ActorSkinBehaviour { get; private set; }

        /// <summary>
        /// Each lookup runs once, at the time of the call. A component the actor lacks leaves its
        /// property null, and components added or removed later are not reflected, so build a new
        /// instance after changing the actor's components.
        /// </summary>
        public static ActorBehaviours NewInstance(GameObject actor)
        {
            var actorBehaviours = new ActorBehaviours
            {
                ActorBehaviour = actor.GetComponent<ActorBehaviour>(),
                ActorTransformBehaviour = actor.GetComponent<ActorTransformBehaviour>(),
                ActorWeaponBehaviour = actor.GetComponent<ActorWeaponBehaviour>(),
                ActorInventoryBehaviour = actor.GetComponent<ActorInventoryBehaviour>(),
                ActorVisibilityBehaviour = actor.GetComponent<ActorVisibilityBehaviour>(),
                ActorCrouchBehaviour = actor.GetComponent<ActorCrouchBehaviour>(),
                ActorMeleeBehaviour = actor.GetComponent<ActorMeleeBehaviour>(),
                ActorThrowBehaviour = actor.GetComponent<ActorThrowBehaviour>(),
                ActorTrapBehaviour = actor.GetComponent<ActorTrapBehaviour>(),
                NoiseInputBehaviour = actor.GetComponent<NoiseInputBehaviour>(),
                ActorSkinBehaviour = actor.GetComponent<ActorSkinBehaviour>()
            };

            return actorBehaviours;
        }
    }
}
