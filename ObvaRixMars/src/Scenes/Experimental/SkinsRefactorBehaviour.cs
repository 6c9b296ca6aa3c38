/*
 * Exercises skin loading. On Start it initializes the server list, awaits a GetSkinsRequest for 2
 * and logs the returned JSON. It then initializes actorPrefab's skin behaviour, applies its
 * defaults and logs a material loaded from Resources.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Skins;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Experimental
{
	public class SkinsRefactorBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject actorPrefab;
		
		[UsedImplicitly]
		private async void Start()
		{
			Servers.Instance.Initialize();
			//test get skins
			var jsonString = await Executor.ExecuteAsync(new GetSkinsRequest(2));
			
			WxLogger.Info($"json: {jsonString}");
			
			//init skin controller
			var actorSkinBehaviour = actorPrefab.GetComponent<ActorSkinBehaviour>();
			actorSkinBehaviour.Initialize();
			actorSkinBehaviour.ApplyDefaults();
			
			WxLogger.Info($"material++++: {Resources.Load<Material>("Materials/Actor/Head1aMaterial")}");
		}
	}
}
