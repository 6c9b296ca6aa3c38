/*
 * Shows queued take notices one at a time. Each Enqueue adds a key/text pair, and when nothing is
 * on display the next pair goes into a pooled item under spawnPoint, which is turned toward the
 * main camera and initialised. After 750 ms the item is moved to the end of its siblings and the
 * next pair, if any, is shown in front of it. The old item returns to the pool 750 ms after that.
 * dequeueScheduledCount only moves between 0 and 1 here, so it works as a "something is showing"
 * flag.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTakeQueueBehaviour : MonoBehaviour 
    {
        [SerializeField]
        private Transform spawnPoint;
    
        [SerializeField]
        private GameObject itemPrefab;
    
        /// <summary>
        /// Used twice per item: once for the display time, and once more before the pooled object
        /// is released.
        /// </summary>
        private const long DelayTime = 750L;
        /// <summary>
        /// A pool of two covers the item on display plus the one still waiting out its release
        /// delay.
        /// </summary>
        private const int BufferSize = 2;

        private int dequeueScheduledCount;

        private readonly Queue<TakeArgs> queue = new Queue<TakeArgs>();

        private ObjectBuffer itemBuffer;
        private Camera localCamera;

        public void Enqueue(string key, string text)
        {
            Enqueue(new TakeArgs(key, text));
        }

        private void Enqueue(TakeArgs args)
        {
            queue.Enqueue(args);
            // Starts the display chain only when idle; otherwise DestroyItem picks the entry up
            // when the current one ends.
            if (dequeueScheduledCount == 0) 
            {
                TryDequeue();
            }
        }

        [UsedImplicitly]
        private void Start()
        {
            itemBuffer = new ObjectBuffer(itemPrefab, BufferSize);
            localCamera = Camera.main;
        }

        /// <summary>
        /// Assumes Start has run, so itemBuffer and localCamera are set, and that the queue is
        /// non-empty; both callers have just added to it or checked it.
        /// </summary>
        private void TryDequeue()
        {
            var timeDelay = TimeSpan.FromMilliseconds(DelayTime);

            var args = queue.Dequeue();
            var item = itemBuffer.Instantiate(null);
        
            item.transform.SetParent(spawnPoint);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;

            item.transform.LookAt(localCamera.transform);
        
            item.GetComponent<TakeQueueItemBehaviour>().Init(args.Key, args.Text);
        
            // With the count at 0 the new item becomes the first child, ahead of the outgoing one
            // that DestroyItem moved to the end.
            item.transform.SetSiblingIndex(dequeueScheduledCount);

            dequeueScheduledCount++;

            Observable.Timer(timeDelay)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    DestroyItem(item);
                });
        }

        private void DestroyItem(GameObject item)
        {
            var timeDelay = TimeSpan.FromMilliseconds(DelayTime);
        
            Observable.Timer(timeDelay)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    itemBuffer.Destroy(item);
                });
        
            item.transform.SetAsLastSibling();

            dequeueScheduledCount--;

            if (!queue.IsNullOrEmpty())
            {
                TryDequeue();
            }
        }
    }

    public struct TakeArgs
    {
        public TakeArgs(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key { get; }
        public string Text { get; }
    }
}
