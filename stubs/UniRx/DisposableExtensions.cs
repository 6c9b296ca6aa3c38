// Stand-in of UniRx's AddTo (UniRx stand-in): ties a subscription to what disposes it: a
// CompositeDisposable, or a GameObject (directly or through one of its components) that disposes it when
// it is destroyed.
using System;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }

            return disposable.AddTo(component.gameObject);
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }

            var trigger = gameObject.GetComponent<DestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<DestroyTrigger>();
            }

            trigger.Add(disposable);
            return disposable;
        }
    }
}
