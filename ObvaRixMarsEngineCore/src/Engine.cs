/*
 * Runs one game session's rules. Dispatch sends each action to the single reducer for its type;
 * that reducer updates the shared Db, World, Tracker and Kills, and then the action is published
 * on DispatchListener. A repeating 125 ms timer on the main thread steps, in array order, every
 * trigger that is not Off. Triggers read the same state, may dispatch further actions themselves
 * and report through their own subjects. Setting Active to false drops incoming actions and skips
 * trigger passes, while Dispose stops the timer.
 */
using System;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Reducers;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using Action = ObvaRix.Mars.Engine.Core.Actions.Action;

namespace ObvaRix.Mars.Engine.Core
{
    
    public class Engine : IDisposable
    {
        
        /// <summary>
        /// Handle for the trigger loop. It is null when the loop was never started or after
        /// Dispose, which makes a second Dispose a no-op.
        /// </summary>
        private IDisposable loopDisposable;
        /// <summary>
        /// Period between trigger passes, so triggers are stepped eight times per second.
        /// </summary>
        private static readonly TimeSpan TriggersDelay = TimeSpan.FromMilliseconds(125);

        /// <summary>
        /// Runs callback once after delay, on the main thread; disposing the returned handle before
        /// then cancels it.
        /// </summary>
        public static IDisposable Timer(TimeSpan delay, System.Action callback)
        {
            return Observable.Timer(delay).ObserveOnMainThread().Subscribe(_ => callback());
        }
        
        /// <summary>
        /// Runs callback every delay on the main thread until the returned handle is disposed;
        /// LoopTriggers uses it for the trigger pass.
        /// </summary>
        public static IDisposable Interval(TimeSpan delay, System.Action callback)
        {
            return Observable.Interval(delay).ObserveOnMainThread().Subscribe(_ => callback());
        }
        
        public Db Db { get; private set; }
        
        public World World { get; private set; }
        
        public Tracker Tracker { get; private set; }
        
        public Kills Kills { get; private set; }
        
        /// <summary>
        /// When false, Dispatch returns at once and each trigger pass is skipped. The timer keeps
        /// running, so setting it back to true resumes both.
        /// </summary>
        public bool Active { get; set; }
        
        private readonly ISubject<Exception> exceptionSubject = new Subject<Exception>();
        
        private readonly ISubject<Action> dispatchSubject = new Subject<Action>();
        
        /// <summary>
        /// Receives every action accepted while Active, after its reducer ran, including actions
        /// whose reducer threw.
        /// </summary>
        public IObservable<Action> DispatchListener => dispatchSubject;
        
        public IObservable<Exception> ExceptionListener => exceptionSubject;
        
        /// <summary>
        /// Receiver for Log; while it is null, messages are dropped.
        /// </summary>
        public Action<string> LogAction { get; set; }
        
        /// <summary>
        /// One reducer instance per Engine. GetReducer looks them up by type, so each type must
        /// appear here once, or its lookup throws.
        /// </summary>
        private readonly object[] reducers =
        {
            new OrientationReducer(),
            new ProjectileReducer(),
            new ProjectileBufferReducer(),
            new WaveReducer(),
            new TakeReducer(),
            new EquipReducer(),
            new DropReducer(),
            new MeleeReducer(),
            new ConsumeReducer(),
            new ThrowReducer(),
            new TrapReducer(),
            new ExplodeReducer(),
            new AssembleReducer(),
            new PositionReducer(),
            new KillReducer(),
            new DynamicReducer(),
            new SprayReducer(),
            new DisarmReducer()
        };

        /// <summary>
        /// Stepped in this order on every pass, so an earlier trigger acts on the state before
        /// later ones in the same pass.
        /// </summary>
        private readonly ITrigger[] triggers =
        {
            new StartTrigger(),
            new EndTrigger(),
            new DeathTrigger(),
            new WaveTrigger(),
            new StageTrigger(),
            new KillTrigger(),
            new ProjectileTrigger(),
            new TakeTrigger(),
            new EquipTrigger(),
            new DropTrigger(),
            new NoclipTrigger(),
            new ThrowTrigger(),
            new ConsumeTrigger(),
            new TrapTrigger(),
            new ExplodeTrigger(),
            new SqueezeTrigger(),
            new AssembleTrigger(),
            new PositionTrigger(),
            new DynamicTrigger(),
            new SprayTrigger(),
            new DisarmTrigger(),
            new SurfaceTrigger()
        };
        
        /// <summary>
        /// With loopTriggers false no timer starts, so nothing in this class ever steps the
        /// triggers.
        /// </summary>
        public Engine(Db db, World world, 
            Tracker tracker, Kills kills, bool loopTriggers = true)
        {
            Db = db;
            World = world;
            Tracker = tracker;
            Kills = kills;
            Active = true;
            if (loopTriggers)
            {
                LoopTriggers();
            }
        }

        /// <summary>
        /// A reducer exception is caught and sent to ExceptionListener instead of reaching the
        /// caller. The action is still published afterwards, so listeners see it whether or not the
        /// state changed.
        /// </summary>
        public void Dispatch(Action action)
        {
            if (!Active)
            {
                return;
            }
            
            try
            {
                DispatchImpl(action);
            }
            catch (Exception exp)
            {
                exceptionSubject.OnNext(exp);
            }
            dispatchSubject.OnNext(action);
        }
        
        public void Log(string message)
        {
            LogAction?.Invoke(message);
        }
        
        /// <summary>
        /// Virtual so a subclass can supply another clock; EndTrigger compares its end time against
        /// this value.
        /// </summary>
        public virtual long CurrentMillis() => Time.UnixTime();
        
        /// <summary>
        /// Linear search matching on full type name; First throws InvalidOperationException when
        /// nothing matches.
        /// </summary>
        public T GetReducer<T>() => (T) reducers.First(r => typeof(T).FullName == r.GetType().FullName);
        
        public T GetTrigger<T>() => (T) triggers.First(r => typeof(T).FullName == r.GetType().FullName);
        
        /// <summary>
        /// Stops only the trigger loop; the subjects stay open and the state is untouched.
        /// </summary>
        public void Dispose()
        {
            if (loopDisposable != null)
            {
                loopDisposable.Dispose();
                loopDisposable = null;
            }
        }

        /// <summary>
        /// Tests run top to bottom and the first match wins, so an action type deriving from one
        /// listed earlier would reach that earlier reducer. An action that matches none is ignored
        /// here but still published by Dispatch.
        /// </summary>
        private void DispatchImpl(Action action)
        {
            if (action is OrientationAction orientationAction) {
                GetReducer<OrientationReducer>().Reduce(this, orientationAction);
            }
            else if (action is ProjectileAction projectileAction) {
                GetReducer<ProjectileReducer>().Reduce(this, projectileAction);
            }
            else if (action is ProjectileBufferAction projectileBufferAction) {
                GetReducer<ProjectileBufferReducer>().Reduce(this, projectileBufferAction);
            }
            else if (action is WaveAction waveAction) {
                GetReducer<WaveReducer>().Reduce(this, waveAction);
            }
            else if (action is TakeAction takeAction) {
                GetReducer<TakeReducer>().Reduce(this, takeAction);
            }
            else if (action is EquipAction equipAction) {
                GetReducer<EquipReducer>().Reduce(this, equipAction);
            }
            else if (action is DropAction dropAction) {
                GetReducer<DropReducer>().Reduce(this, dropAction);
            }
            else if (action is MeleeAction meleeAction) {
                GetReducer<MeleeReducer>().Reduce(this, meleeAction);
            }
            else if (action is ConsumeAction consumeAction) {
                GetReducer<ConsumeReducer>().Reduce(this, consumeAction);
            }
            else if (action is ThrowAction throwAction) {
                GetReducer<ThrowReducer>().Reduce(this, throwAction);
            }
            else if (action is TrapAction trapAction) {
                GetReducer<TrapReducer>().Reduce(this, trapAction);
            }
            else if (action is ExplodeAction explodeAction) {
                GetReducer<ExplodeReducer>().Reduce(this, explodeAction);
            }
            else if (action is AssembleAction assembleAction) {
                GetReducer<AssembleReducer>().Reduce(this, assembleAction);
            }
            else if (action is PositionAction positionAction) {
                GetReducer<PositionReducer>().Reduce(this, positionAction);
            }
            else if (action is KillAction killAction) {
                GetReducer<KillReducer>().Reduce(this, killAction);
            }
            else if (action is DynamicAction dynamicAction) {
                GetReducer<DynamicReducer>().Reduce(this, dynamicAction);
            }
            else if (action is SprayAction sprayAction) {
                GetReducer<SprayReducer>().Reduce(this, sprayAction);
            }
            else if (action is DisarmAction disarmAction) {
                GetReducer<DisarmReducer>().Reduce(this, disarmAction);
            }
        }

        /// <summary>
        /// A trigger that dispatches from Step runs that reducer synchronously, before the next
        /// trigger in the array steps.
        /// </summary>
        private void LoopTriggers()
        {
            loopDisposable = Interval(TriggersDelay, () =>
            {
                if (!Active)
                {
                    return;
                }
                
                foreach (var trigger in triggers)
                {
                    // Off triggers stay in the array and are skipped; EndTrigger sets Off after it
                    // reports.
                    if (trigger.Off)
                    {
                        continue;
                    }
                    trigger.Step(this);
                }
            });
        }
    }
}
