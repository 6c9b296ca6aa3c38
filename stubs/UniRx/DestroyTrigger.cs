// Part of the UniRx stand-in: the hidden behaviour that AddTo puts on a GameObject; it disposes what was
// added when the GameObject is destroyed (Unity sends OnDestroy to a behaviour that has woken).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal sealed class DestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        public void Add(IDisposable disposable) => disposables.Add(disposable);

        private void OnDestroy()
        {
            foreach (var disposable in disposables)
            {
                disposable.Dispose();
            }

            disposables.Clear();
        }
    }
}
