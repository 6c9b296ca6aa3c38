// Part of the UniRx stand-in: streams made by coroutines and loads of the Unity stand-in. A coroutine
// runs on a hidden GameObject kept across scenes; a micro coroutine is stepped by PlayerLoop's frames.
// Disposing the subscription cancels the coroutine's token and stops it.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) =>
            Rx.Create<T>(observer =>
            {
                var cancel = new CancellationTokenSource();
                var host = CoroutineHost.Instance;
                var running = host.StartCoroutine(coroutine(observer, cancel.Token));
                return () =>
                {
                    cancel.Cancel();
                    if (host != null)
                    {
                        host.StopCoroutine(running);
                    }
                };
            });

        /// <summary>
        /// Steps the coroutine once now and then once a frame; whatever it yields waits one frame.
        /// </summary>
        public static IObservable<T> FromMicroCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine, FrameCountType frameCountType = FrameCountType.Update) =>
            Rx.Create<T>(observer =>
            {
                var cancel = new CancellationTokenSource();
                var routine = coroutine(observer, cancel.Token);

                void Step()
                {
                    bool more;
                    try
                    {
                        more = !cancel.IsCancellationRequested && routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        more = false;
                        observer.OnError(e);
                    }

                    if (!more)
                    {
                        PlayerLoop.Frame -= Step;
                    }
                }

                PlayerLoop.Frame += Step;
                Step();
                return () =>
                {
                    cancel.Cancel();
                    PlayerLoop.Frame -= Step;
                };
            });

        /// <summary>The operation, once it is done.</summary>
        public static IObservable<AsyncOperation> AsObservable(this AsyncOperation asyncOperation) =>
            Rx.Create<AsyncOperation>(observer =>
            {
                void Done(AsyncOperation operation)
                {
                    observer.OnNext(operation);
                    observer.OnCompleted();
                }

                if (asyncOperation.isDone)
                {
                    Done(asyncOperation);
                    return () => { };
                }

                asyncOperation.completed += Done;
                return () => asyncOperation.completed -= Done;
            });
    }
}
