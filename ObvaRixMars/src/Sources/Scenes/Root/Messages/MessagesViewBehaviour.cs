/*
 * Shows either one important message or a paged run of release notes with one page-indicator dot
 * per page, and reports outcomes through two UniRx subjects. Render resets the paging state, fills
 * the texts and, for note modes, builds the note list and dots. When an update is available it
 * appends a store-update page, then shows the first page through NextPage. The action button
 * either closes a message at once or moves to the next page. Past the last page, NextPage emits on
 * the close stream, or in update mode emits on the update stream and opens the platform store
 * page.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Sources.Scenes.Root.Messages
{
    public class MessagesViewBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        
        [Header("Release Note")]
        [SerializeField]
        private Image noteImage;

        [SerializeField]
        private Text noteNumberText;

        [SerializeField]
        private Text infoText;
        
        [SerializeField]
        private Button actionButton;
        
        [SerializeField]
        private Text buttonText;
        
        [Header("Page Indicator")]
        [SerializeField]
        private GameObject dotPrefab;
        
        [SerializeField]
        private RectTransform dotParentTransform;

        [Header("Resources")]
        [SerializeField]
        private Sprite defaultSprite;

        [SerializeField]
        private Sprite googlePlaySprite;

        [SerializeField]
        private Sprite appstoreSprite;


        /// <summary>
        /// Index of the page NextPage shows next. After a page is drawn it points one past that
        /// page, so equalling releaseNotes.Count means the last page has been shown.
        /// </summary>
        private int currentPage;
        
        /// <summary>
        /// Emits when the view should close: a click in Message mode, or a click past the last note
        /// in modes other than UpdateAvailable.
        /// </summary>
        private readonly ISubject<Unit> onCloseSubject = new Subject<Unit>();
        public IObservable<Unit> CloseListener => onCloseSubject;
        
        /// <summary>
        /// Emits just before the store page is opened.
        /// </summary>
        private readonly ISubject<Unit> onUpdateSubject = new Subject<Unit>();
        public IObservable<Unit> UpdateListener => onUpdateSubject;


        private readonly List<ReleaseNote> releaseNotes = new List<ReleaseNote>();
        private readonly List<PageIndicatorBehaviour> pageIndicators = new List<PageIndicatorBehaviour>();

        public MessageViewType ViewType { get; private set; }

        [UsedImplicitly]
        private void Start()
        {
            // The handler reads ViewType at click time, so a later Render with another type
            // changes what this one subscription does.
            actionButton.onClick
                .AsObservable()
                .Subscribe(_ =>
                {
                    if (MessageViewType.Message == ViewType)
                    {
                        onCloseSubject.OnNext(Unit.Default);
                        return;
                    }
                    
                    NextPage();
                });
        }

        public void Render(MessageViewType type, MessagesWrapper wrapper)
        {
            // Dots from a previous render are destroyed and paging restarts at zero, so the dot
            // count always matches the note count.
            currentPage = 0;
            releaseNotes.Clear();
            pageIndicators.ForEach(i => Destroy(i.gameObject));
            pageIndicators.Clear();
            
            ViewType = type;
            if (MessageViewType.Message == type)
            {
                titleText.text = @_.GetString("Important Message").ToUpper();
                buttonText.text = @_.GetString("Ok").ToUpper();
                // Message mode shows only the first message, with no pages or dots, and the button
                // closes the view directly.
                infoText.text = MessagesWrapper.GetLocalizedText(wrapper.FirstMessage());
                
                GameObjects.NotActive(noteImage);
                return;
            }
            
            GameObjects.Active(noteImage);
            titleText.text = @_.GetString("Update Notes").ToUpper();

            // Each entry becomes a page with the default sprite and gets its own dot, in entry
            // order.
            wrapper.ReleaseNoteEntries.ForEach(releaseNote =>
            {
                var note = new ReleaseNote(MessagesWrapper.GetLocalizedText(releaseNote), defaultSprite);
                releaseNotes.Add(note);

                var dot = Instantiate(dotPrefab, dotParentTransform);
                pageIndicators.Add(dot.GetComponent<PageIndicatorBehaviour>());
            });

            if (MessageViewType.UpdateAvailable == type)
            {
                // The store note goes after all the release notes, so it is always the final page
                // in update mode.
                AppendRequiredUpdateNote();
            }

            // This shows page 0 and leaves currentPage at 1. With no entries and no update page,
            // NextPage emits close at once.
            NextPage();
        }

        private void NextPage()
        {
            // Past the last page the click finishes the view instead of drawing a page.
            if (currentPage >= releaseNotes.Count)
            {
                if (MessageViewType.UpdateAvailable == ViewType)
                {
                    OnRequiredUpdateClick();
                    return;
                }
                
                onCloseSubject.OnNext(Unit.Default);
                return;
            }
            
            var note = releaseNotes[currentPage];
            var buttonString = MessageViewType.UpdateAvailable == ViewType
                ? @_.GetString("Update")
                : @_.GetString("Close");

            // The last update-mode page is the store note, so it has no number. Two notes plus the
            // store page read #1, #2 and blank.
            if (MessageViewType.UpdateAvailable == ViewType && currentPage >= releaseNotes.Count - 1)
            {
                noteNumberText.text = string.Empty;
            }
            else
            {
                noteNumberText.text = "#" + (currentPage + 1);
            }
            
            // All dots are switched off first, so only the current page's dot stays on.
            pageIndicators.ForEach(x =>
            {
                x.SetActive(false);
            });
            pageIndicators[currentPage].SetActive(true);

            noteImage.sprite = note.Sprite;
            infoText.text = note.Text.ToUpper();
            // Only the last page shows the finishing label, Update or Close. Every earlier page
            // shows Next.
            buttonText.text = currentPage >= releaseNotes.Count - 1
                ? buttonString.ToUpper()
                : @_.GetString("Next").ToUpper();

            // Advanced after drawing, so the next click either draws the following page or reaches
            // the finish branch.
            currentPage++;
        }

        private void AppendRequiredUpdateNote()
        {
            // The store art follows the platform, matching the store link opened by
            // OnRequiredUpdateClick.
            var noteSprite = RichUnity.IsApple() ? appstoreSprite : googlePlaySprite;
            var text = @_.GetString("Please, proceed to the store and update your game client to receive these awesome new features.");
            releaseNotes.Add(new ReleaseNote(text, noteSprite));
            
            var dot = Instantiate(dotPrefab, dotParentTransform);
            pageIndicators.Add(dot.GetComponent<PageIndicatorBehaviour>());
        }

        private void OnRequiredUpdateClick()
        {
            // Subscribers are notified before the store link is opened.
            onUpdateSubject.OnNext(Unit.Default);
            const string Android = "https://play.google.com/store/apps/details?id=com.example.game";
            const string Ios = "https://itunes.apple.com/us/app/example-game/id0000000000";
            Application.OpenURL(RichUnity.IsApple() ? Ios : Android);
        }
        
        /// <summary>
        /// Text and sprite for one page, set once by the constructor.
        /// </summary>
        private class ReleaseNote
        {
            public ReleaseNote(string text, Sprite sprite = null)
            {
                Text = text;
                Sprite = sprite;
            }
            
            public string Text { get; private set; }
            
            public Sprite Sprite { get; private set; }
        }
    }
}
