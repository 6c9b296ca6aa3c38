/*
 * Sets up a scene where two joysticks drive the local player's actor. On Start it picks the hive
 * actor whose Identity matches the storage's LocalIdentity and inflates it with the settings
 * definition. It then initializes the camera behaviour and the actor behaviour on actorObject.
 * After that, the translate joystick feeds sprint and movement into the actor's transform
 * behaviour, and the rotate joystick feeds rotation.
 */
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Scenes.Experimental
{
	public class SimpleMovementBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject actorObject;
		[SerializeField] private JoystickViewBehaviour tranlateJoystick;
		[SerializeField] private JoystickViewBehaviour rotateJoystick;
		private SimpleCameraBehaviour simpleCameraBehaviour;

		[UsedImplicitly]
		void Start()
		{
			Initialize();
		}

		private void Initialize()
		{
			var storage = SimpleStorage.Instance;
			var db = SimpleStorage.Instance.Db;

			//get actor hive
			var hiveActor = db.Hive.Actors.First(actor => actor.Identity == storage.LocalIdentity);
			// The First lookup above throws InvalidOperationException when no hive actor matches
			// the local identity.
			var actor = Engine.Models.World.ActorDefines.Inflate(hiveActor, db.SettingsDef);

			//init actor movement
			simpleCameraBehaviour = GetComponent<SimpleCameraBehaviour>();
			simpleCameraBehaviour.Initialize(actorObject);
			var transfromBehaviour = actorObject.GetComponent<ActorTransformBehaviour>();
			var actorBehaviour = actorObject.GetComponent<ActorBehaviour>();
			actorBehaviour.Initialize(actor, db, false, true, false);
			
			//joystics setup
			tranlateJoystick.InputListener.Subscribe(input =>
			{
				transfromBehaviour.SprintEnabled = input.Force;
				transfromBehaviour.Move(input.Horizontal, input.Vertical);
			});

			rotateJoystick.InputListener.Subscribe(input =>
			{
				transfromBehaviour.Rotate(input.Horizontal, input.Vertical);
			});
		}
	}
}
