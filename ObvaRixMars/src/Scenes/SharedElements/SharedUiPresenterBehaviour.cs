/*
 * Shows shared views (popups, a request progress view and a find-game view) on the canvas of one
 * scene. Each presenter registers itself in a static list on Awake. The static methods find the
 * first live presenter whose scene matches and delegate to it, returning null or false when none
 * exists. The progress and find-game views are created once and counted: each show adds an entry,
 * each hide removes one, and a view is hidden only when its last entry is gone. Hidden views are
 * deactivated and moved under the presenter itself, and inactive popups are reused.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.SharedElements.Popups;

namespace ObvaRix.Mars.Scenes.SharedElements
{
	public class SharedUiPresenterBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Transform currentCanvasTransform;

		[SerializeField]
		private WxScene scene;

		[SerializeField]
		private GameObject popupPrefab;

		[SerializeField]
		private GameObject processingViwerPrefab;

		[SerializeField]
		private GameObject findGamePrefab;

		private GameObject processView;
		private GameObject findGameView;

		private readonly List<ProcessingType> processingObjects = new List<ProcessingType>();

		private List<PopupBehaviour> popups = new List<PopupBehaviour>();

		/// <summary>
		/// Registry of live presenters, searched by scene; each presenter removes itself in
		/// OnDestroy.
		/// </summary>
		private static readonly List<SharedUiPresenterBehaviour> instances =
			new List<SharedUiPresenterBehaviour>(3);

		[UsedImplicitly]
		private void Awake()
		{
			if (!instances.Contains(this))
			{
				instances.Add(this);
			}
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			popups.Clear();

			if (instances.Contains(this))
			{
				instances.Remove(this);
			}
		}

		public static GameObject ShowProcess(WxScene scene, bool isFindGame = false)
		{
			GameObject result = null;
			SharedUiPresenterBehaviour target = GetTargetSharedShower(scene);

			if (target != null)
			{
				result = isFindGame ? target.ShowFindGameView() : target.ShowProcessView();
			}

			return result;
		}

		public static void HideProcess(WxScene scene, bool isFindGame)
		{
			SharedUiPresenterBehaviour target = GetTargetSharedShower(scene);

			if (target != null)
			{
				target.HideProcessView(isFindGame);
			}
		}

		public static PopupBehaviour CreatePopup(WxScene scene)
		{
			PopupBehaviour result = null;
			SharedUiPresenterBehaviour target = GetTargetSharedShower(scene);

			if (target != null)
			{
				result = target.CreatePopup();
			}

			return result;
		}

		/// <summary>
		/// Не добавляет view в контроллер.
		/// </summary>
		public static bool PresentView(WxScene scene, GameObject view)
		{
			bool result = false;
			SharedUiPresenterBehaviour target = GetTargetSharedShower(scene);

			if (target != null)
			{
				result = target.PresentView(view);
			}

			return result;
		}

		/// <summary>
		/// Не удаляет view из контроллера, а только делает его неактивным.
		/// </summary>
		public static bool HideView(WxScene scene, GameObject view)
		{
			bool result = false;
			SharedUiPresenterBehaviour target = GetTargetSharedShower(scene);

			if (target != null)
			{
				result = target.HideView(view);
			}

			return result;
		}

		private static SharedUiPresenterBehaviour GetTargetSharedShower(WxScene scene)
		{
			// The null test skips presenters Unity has already destroyed. If several presenters
			// share one scene, the first one registered wins.
			SharedUiPresenterBehaviour shower = instances.FirstOrDefault(x => x != null && x.scene == scene);
			return shower;
		}

		private GameObject ShowFindGameView()
		{
			if (findGameView == null)
			{
				// Created on first use and reused on every later call.
				findGameView = Instantiate(findGamePrefab, currentCanvasTransform, false);
			}

			PresentView(findGameView);

			processingObjects.Add(ProcessingType.SearchGame);

			return findGameView;
		}

		private GameObject ShowProcessView()
		{
			if (processView == null)
			{
				processView = Instantiate(processingViwerPrefab, currentCanvasTransform, false);
			}

			PresentView(processView);

			processingObjects.Add(ProcessingType.Request);

			return processView;
		}

		private void HideProcessView(bool isFindGame)
		{
			if (isFindGame)
			{
				if (findGameView != null)
				{
					// None is the enum default, so here it means no SearchGame entry was found. In
					// that case nothing is removed and the view is left as it is.
					ProcessingType type = processingObjects.FirstOrDefault(x => x == ProcessingType.SearchGame);

					if (type != ProcessingType.None)
					{
						processingObjects.Remove(type);
					}

					if (type == ProcessingType.SearchGame && processingObjects.All(x => x != ProcessingType.SearchGame))
					{
						HideView(findGameView);
					}
				}
			}
			else
			{
				if (processView != null)
				{
					ProcessingType type = processingObjects.FirstOrDefault(x => x == ProcessingType.Request);

					if (type != ProcessingType.None)
					{
						processingObjects.Remove(type);
					}

					if (type == ProcessingType.Request && processingObjects.All(x => x != ProcessingType.Request))
					{
						HideView(processView);
					}
				}
			}
		}

		private PopupBehaviour CreatePopup()
		{
			// A popup counts as free when its object is inactive. Only newly created popups get
			// the scene assigned and join the pool.
			PopupBehaviour popup = popups.FirstOrDefault(x => !x.gameObject.activeSelf);

			if (popup == null)
			{
				GameObject popupGameObject = Instantiate(popupPrefab, transform, false);
				popup = popupGameObject.GetComponent<PopupBehaviour>();

				popup.Scene = scene;

				popups.Add(popup);
			}

			return popup;
		}
		
		private bool PresentView(GameObject view)
		{
			Transform parent = currentCanvasTransform;
			// Without a canvas the view is left untouched and false is returned.
			bool result = parent != null;
			if (parent != null)
			{
				view.transform.SetParent(parent, false);
				view.SetActive(true);
			}

			return result;
		}

		private bool HideView(GameObject view)
		{
			// Returns whether the view was visible before this call; PopupBehaviour relies on this
			// to release its handlers only once.
			bool result = view.activeSelf;

			FindGameViewBehaviour behaviour = view.GetComponent<FindGameViewBehaviour>();
			if (behaviour != null)
			{
				behaviour.HideApproximate();
			}

			view.SetActive(false);
			// Moving the view under the presenter keeps it off the canvas until PresentView
			// reparents it.
			view.transform.SetParent(gameObject.transform, false);

			return result;
		}

		private enum ProcessingType
		{
			None,
			Request,
			SearchGame,

		}
	}
}
