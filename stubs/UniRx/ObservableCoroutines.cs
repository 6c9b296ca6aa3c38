// Part of the UniRx stand-in: streams made by coroutines, run in the frames of the Unity stand-in's
// PlayerLoop. Disposing the subscription cancels the coroutine's token and stops stepping it.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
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
    }
}
