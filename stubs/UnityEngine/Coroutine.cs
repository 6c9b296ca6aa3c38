// Part of the Unity engine stand-in: UnityEngine.Coroutine, a routine that a MonoBehaviour runs over
// frames. It runs at once to its first yield; then null resumes it in the next frame after Update,
// WaitForSeconds once the time has passed, WaitForEndOfFrame after LateUpdate, an IEnumerator runs nested
// in its place, a Coroutine or an AsyncOperation is waited for until done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> ready;
        private bool endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal IEnumerator Routine { get; }

        internal bool Done { get; private set; }

        internal void Stop() => Done = true;

        /// <summary>Resumes the routine if what it waits for has come, in the update or the end-of-frame part.</summary>
        internal void TryResume(bool atEndOfFrame)
        {
            if (!Done && endOfFrame == atEndOfFrame && ready())
            {
                Advance();
            }
        }

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Advance()
        {
            while (!Done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }

                if (Done)
                {
                    return;
                }

                if (!moved)
                {
                    stack.Pop();
                    Done = stack.Count == 0;
                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }

                WaitFor(top.Current);
                return;
            }
        }

        private void WaitFor(object yielded)
        {
            var frame = Time.frameCount;
            endOfFrame = false;
            switch (yielded)
            {
                case WaitForSeconds wait:
                    var until = Time.time + wait.Seconds;
                    ready = () => Time.frameCount > frame && Time.time >= until;
                    break;
                case WaitForEndOfFrame _:
                    endOfFrame = true;
                    var endFrame = Lifecycle.InFrame && !Lifecycle.InEndOfFrame ? frame : frame + 1;
                    ready = () => Time.frameCount >= endFrame;
                    break;
                case Coroutine other:
                    ready = () => other.Done;
                    break;
                case AsyncOperation operation:
                    ready = () => operation.isDone;
                    break;
                default:
                    ready = () => Time.frameCount > frame;
                    break;
            }
        }
    }
}
