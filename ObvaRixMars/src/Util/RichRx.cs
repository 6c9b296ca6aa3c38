/*
 * Reactive helpers for subscribing without handling values, disposing subscriptions that may be
 * null, turning an AsyncOperation into an observable that reports weighted progress, and waiting
 * frame by frame before emitting a value or an error.
 */
using System;
using System.Collections;
using System.Threading;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;

namespace ObvaRix.Mars.Util
{
    public static class RichRx
    {
        public static IDisposable FireAndForget<T>(this IObservable<T> source, Action<Exception> handleException = null)
        {
            // Values are ignored. Errors go to the given handler, or to WxLogger.Err when none is
            // given. Disposing the returned subscription stops listening.
            return null == handleException ? 
                source.Subscribe(_ => { }, ex => WxLogger.Err(ex))
              : source.Subscribe(_ => { }, handleException);
        }

        public static void DisposeSafe(this IDisposable disposable)
        {
            if (null != disposable) disposable.Dispose();
        }

        // progress is between 0f-1f
        public static IObservable<AsyncOperation> ToObservable(this AsyncOperation asyncOperation, IPartingProgress reportProgress, float currentWeight, string partName)
        {
            if (asyncOperation == null) throw new ArgumentNullException("asyncOperation");
            // The progress part is registered as soon as this method is called, while the
            // operation is polled only once something subscribes.
            reportProgress.SafeAddPart(currentWeight, partName);
            return Observable.FromCoroutine<AsyncOperation>(
              (observer, cancellationToken) => ObservableRoutine(asyncOperation, observer, reportProgress, cancellationToken));

        }

        static IEnumerator ObservableRoutine<T>(T asyncOperation, IObserver<T> observer, IPartingProgress reportProgress, CancellationToken cancellationToken) where T : AsyncOperation
        {
            // With scene activation allowed, this waits for isDone. With activation held back,
            // Unity stops loading progress at 0.9, so 0.89 or more counts as finished. Progress is
            // reported once per frame.
            while (!cancellationToken.IsCancellationRequested && !(asyncOperation.isDone && asyncOperation.allowSceneActivation || !asyncOperation.allowSceneActivation && asyncOperation.progress >= 0.89f))
            {
                if (reportProgress != null) reportProgress.Report(asyncOperation.progress);
                yield return new WaitForEndOfFrame();
            }

            if (reportProgress != null) reportProgress.Report(asyncOperation.progress);
            // The final progress is reported before the value is emitted, and the step is
            // completed before OnCompleted.
            observer.OnNext(asyncOperation);
            reportProgress.SafeCompleteCurrentStep();
            observer.OnCompleted();
        }

        public static IObservable<T> WaitWhile<T>(Func<bool> func, Func<T> returnValue, Func<Exception> returnError)
        {
            if (func == null) throw new ArgumentNullException("func");
            return Observable.FromMicroCoroutine<T>(
              (ob, cancellationToken) => WaitingWhileObservable(func, ob, cancellationToken, returnValue, returnError),
              FrameCountType.Update);
        }

        static IEnumerator WaitingWhileObservable<T>(Func<bool> func, IObserver<T> observer, CancellationToken cancellationToken, Func<T> returnValueFunc = null, Func<Exception> returnError = null)
        {
            // Each yield waits one Update frame. Polling continues until func returns false or the
            // subscription is cancelled.
            while (func() && !cancellationToken.IsCancellationRequested)
                yield return new WaitForEndOfFrame();

            Exception error;
            // An error from returnError takes priority over the value. When neither delegate is
            // given, only completion is signalled.
            if (null != returnError && null != (error = returnError()))
            {
                observer.OnError(error);
            }
            else if (null != returnValueFunc)
            {
                observer.OnNext(returnValueFunc());
            }
            observer.OnCompleted();
        }
    }
}
