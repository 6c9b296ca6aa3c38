/*
 * Shows one notification banner at a time from a FIFO queue. Enqueue adds a message and, when
 * nothing is showing, TryDequeue fills the text, tints background and icon white or red, and
 * raises the IsShow animator flag. Non-sticky messages hide after notifyTime. HideLayout lowers
 * the flag and, after notifyAnimationDelay, either shows the next queued message or clears
 * dequeueScheduled so the next Enqueue shows at once. A sticky message stays up until a non-sticky
 * one is enqueued.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views
{
    public class NotifyLayoutBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject rootLayout;

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private Image notifyImage;

        [SerializeField]
        private Text notifyText;

        [SerializeField]
        private long notifyTime = 2400L;

        [SerializeField]
        private long notifyAnimationDelay = 600L;

        private const string DefaultColor = "#FFFFFF";
        private const string ErrorColor = "#FF0F0F";
        private const string ShowTrigger = "IsShow";

        /// <summary>
        /// True from the moment a message is shown until HideLayout finds the queue empty.
        /// </summary>
        private bool dequeueScheduled;

        private string prevText = "";
        private bool prevStick;

        private readonly Queue<NotifyArgs> notifyQueue = new Queue<NotifyArgs>();

        public class NotifyArgs
        {
            public NotifyArgs(string text, bool error, string trace = null, bool stick = false)
            {
                Text = text;
                Error = error;
                Trace = trace;
                Stick = stick;
            }

            public string Text { get; private set; }
            public string Trace { get; private set; }
            public bool Error { get; private set; }
            public bool Stick { get; private set; }
        }

        public void Enqueue(string text, bool isError = false, string trace = null, bool stick = false)
        {
            Enqueue(new NotifyArgs(text, isError, trace, stick));
        }

        public void Enqueue(NotifyArgs args)
        {
            // Drops a message whose text equals the previously enqueued one, even if that message
            // has long since been hidden.
            if (prevText == args.Text)
            {
                return;
            }

            // Going from a sticky message to a non-sticky one hides the sticky banner. The new
            // message is then shown by HideLayout's delayed dequeue, because dequeueScheduled is
            // still set.
            if (prevStick && (prevStick != args.Stick))
            {
                HideLayout();
            }

            notifyQueue.Enqueue(args);

            if (!dequeueScheduled) 
            {
                TryDequeue();
            }
            
            prevStick = args.Stick;
            prevText = args.Text;
        }

        private void TryDequeue()
        {
            // If any view is missing, nothing is dequeued and dequeueScheduled stays false, so the
            // message waits in the queue.
            if (null == rootLayout
                || null == notifyImage
                || null == notifyText)
            {
                return;
            }

            dequeueScheduled = true;

            var timeDelay = TimeSpan.FromMilliseconds(notifyTime);
            var args = notifyQueue.Dequeue();
            var color = args.Error
                ? RichUnity.TryParseColor(ErrorColor)
                : RichUnity.TryParseColor(DefaultColor);

            backgroundImage.color = color;
            notifyImage.color = color;
        
            notifyText.text = args.Text;
        
            rootLayout.GetComponent<Animator>().SetBool(ShowTrigger, true);

            // With the defaults, a non-sticky message is visible for 2400 ms and the next one
            // appears 600 ms after hiding starts, giving 3000 ms per message.
            if (!args.Stick)
            {
                Observable.Timer(timeDelay)
                    .ObserveOnMainThread()
                    .Subscribe(_ =>
                    {
                        HideLayout();
                    });
            }
        }

        private void HideLayout()
        {
            var timeDelayForDestroy = TimeSpan.FromMilliseconds(notifyAnimationDelay);
        
            if (null != rootLayout)
            {
                var animator = rootLayout.GetComponent<Animator>();
                if (null != animator)
                {
                    animator.SetBool(ShowTrigger, false);
                }
            }
            
            Observable.Timer(timeDelayForDestroy)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    if (!notifyQueue.IsNullOrEmpty())
                    {
                        TryDequeue();
                        return;
                    }

                    dequeueScheduled = false;
                });
        }
    }
}
