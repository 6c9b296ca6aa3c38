using System;
using JetBrains.Annotations;
using UniRx;
using ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    /// <summary>
    /// Base for triggers the engine steps; listeners subscribe through Listener and the subclass
    /// publishes through Subject.
    /// </summary>
    public abstract class Trigger<T> : ITrigger
    {
        public abstract void Step(Engine engine);

        public IObservable<T> Listener => subject;
        protected ISubject<T> Subject => subject;

        public virtual bool Off { get; [UsedImplicitly] protected set; }

        private readonly ISubject<T> subject = new Subject<T>();
    }

    /// <summary>
    /// Not supposed to be used in engine process as it's processed immediately.
    /// Both host thread and compatible thread are blocked until return.
    /// </summary>
    public abstract class DirectTrigger<T> : Trigger<T>
    {
        public override void Step(Engine engine)
        {
            // NOOP
        }


        /// <summary>
        /// Always off, so the engine loop has no reason to step it; events come only through Next.
        /// </summary>
        public override bool Off => true;


        [UsedImplicitly]
        public void Next(T args)
        {
            Subject.OnNext(args);
        }
    }
}
