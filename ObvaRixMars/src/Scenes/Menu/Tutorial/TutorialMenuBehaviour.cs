/*
 * Runs the tutorial pager: Awake creates one indicator dot per page, the prev and next buttons
 * step through the pages with wrap-around, and SetPage shows the chosen page with its title while
 * animating the others out. Pages are matched to ids by sibling index, so their order under the
 * parent sets the page order. The got-it button appears once the last page is reached and is
 * hidden each time the menu is enabled.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial
{
    /// <summary>
    /// Menu Tutorials
    /// </summary>
    public class TutorialMenuBehaviour : MonoBehaviour
    {
        private const string AnimationKey = "IsHide";
        [SerializeField] private List<GameObject> pageObjects = new List<GameObject>();
        private List<PageIndicatorBehaviour> dotsObjects = new List<PageIndicatorBehaviour>();
        private List<string> pageTitleStrings = new List<string>();

        [SerializeField] private Text subTitleText;
        [SerializeField] private GameObject gotItButton;

        [Header("Dots")] [SerializeField] private GameObject dotPrefab;
        [SerializeField] private Transform dotsParentTransform;

        [Header("Buttons")] [SerializeField] private Button prevButton;
        [SerializeField] private Button nextButton;

        private int currentPageId;

        /// <summary>
        /// Three titles are added, and SetPage reads the title for the shown page by its id, so
        /// every page id must be below three.
        /// </summary>
        void InitStrings()
        {
            pageTitleStrings.Add(ObvaRix.Mars.Util._.GetString("Controls"));
            pageTitleStrings.Add(ObvaRix.Mars.Util._.GetString("Loot"));
            pageTitleStrings.Add(ObvaRix.Mars.Util._.GetString("Craft"));
        }

        /// <summary>
        /// Each enable starts again at the first page. Awake has already built the dots before the
        /// first enable.
        /// </summary>
        private void OnEnable()
        {
            currentPageId = 0;
            gotItButton.SetActive(false);
            SetPage(0);
        }

        private void Awake()
        {
            InitStrings();
            prevButton.OnClickAsObservable().Subscribe(x => { SwitchToNextPage(false); });
            nextButton.OnClickAsObservable().Subscribe(x => { SwitchToNextPage(true); });

            for (var i = 0; i < pageObjects.Count; i++)
            {
                var obj = Instantiate(dotPrefab, dotsParentTransform);
                var comp = obj.GetComponent<PageIndicatorBehaviour>();
                comp.SetActive(false, true);
                dotsObjects.Add(comp);
            }

            gotItButton.SetActive(false);
            SetPage(0);
        }

        private void SwitchToNextPage(bool isNext)
        {
            if (isNext)
            {
                // With three pages, next from id 2 gives 3, which wraps to 0. Prev from 0 gives
                // -1, which wraps to 2.
                currentPageId = ++currentPageId >= pageObjects.Count ? 0 : currentPageId;
            }
            else
            {
                currentPageId = --currentPageId < 0 ? pageObjects.Count - 1 : currentPageId;
            }

            // Once shown, the button stays on while paging back, until OnEnable hides it.
            if (!gotItButton.activeSelf)
            {
                gotItButton.SetActive(currentPageId == pageObjects.Count - 1);
            }

            SetPage(currentPageId);
        }

        private void SetPage(int id)
        {
            foreach (var page in pageObjects)
            {
                var pageSibilingId = page.transform.GetSiblingIndex();
                var state = pageSibilingId == id;
                // A visible page that is not the target sets IsHide and is deactivated 0.25 s
                // later so its hide animation can play. Hidden pages that are not the target are
                // left alone.
                if (page.activeSelf && !state)
                {
                    page.GetComponent<Animator>().SetBool(AnimationKey, true);
                    Observable.Timer(TimeSpan.FromSeconds(0.25))
                        .Subscribe(x => page.SetActive(false));
                }
                else if (state)
                {
                    page.SetActive(true);
                    page.GetComponent<Animator>().SetBool(AnimationKey, false);
                    subTitleText.text = pageTitleStrings[id];
                }

                // Dots are indexed by sibling index, so each page's sibling index must be below
                // the page count.
                dotsObjects[pageSibilingId].SetActive(state, true);
            }
        }

        private void LockButtonDelay(float time)
        {
            prevButton.interactable = false;
            nextButton.interactable = false;
            Observable.Timer(TimeSpan.FromSeconds(time))
                .Subscribe(x =>
                {
                    prevButton.interactable = true;
                    nextButton.interactable = true;
                });
        }
    }
}
