/*
 * Operator that shows a scene's process view when subscribed and hides it when the source fails,
 * completes or delivers its first value. Run shows the view before subscribing to the source, so
 * even a source that answers synchronously finds the view present. The optional callback receives
 * the shown GameObject so it can be set up.
 */
using System;
using UniRx;
using UniRx.Operators;
using UnityEngine;
using ObvaRix.Mars.Navigation;

namespace ObvaRix.Mars.Scenes.SharedElements
{
	public static partial class RxSharedUIPresenter
	{
	public class ShowProcessObservable<T> : OperatorObservableBase<T>
	{
		private readonly IObservable<T> source;
		private readonly WxScene scene;
		private readonly Action<GameObject> processViewAction;
		private readonly bool isFindGame;

		public ShowProcessObservable(IObservable<T> source, WxScene scene, Action<GameObject> processViewAction = null, bool isFindGame = false) : base(source.IsRequiredSubscribeOnCurrentThread())
		{
			this.source = source;
			this.scene = scene;
			this.processViewAction = processViewAction;
			this.isFindGame = isFindGame;
		}

		protected override IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel)
		{
			return new ShowProcessObserver<T>(this, observer, cancel).Run();
		}

		private class ShowProcessObserver<TR> : OperatorObserverBase<TR, TR>
		{
			private readonly ShowProcessObservable<TR> parent;

			public ShowProcessObserver(ShowProcessObservable<TR> parent, IObserver<TR> observer, IDisposable cancel) : base(observer, cancel)
			{
				this.parent = parent;
			}

			public IDisposable Run()
			{
				Show();
				return parent.source.Subscribe(this);
			}

			public override void OnNext(TR value)
			{
				observer.OnNext(value);
				// Completing right after the first value also hides the process view at that
				// point.
				OnCompleted();
			}

			public override void OnError(Exception error)
			{
				// Hide runs once here; the error ends the sequence without a completion.
				Hide();
				try
				{
					observer.OnError(error);
				}
				finally
				{
					// Dispose sits in finally so that it runs even if the observer's handler
					// throws.
					Dispose();
				}
			}

			public override void OnCompleted()
			{
				Hide();
				
				try
				{
					observer.OnCompleted();
				}
				finally
				{
					Dispose();
				}
			}

			private void Show()
			{
				var process = SharedUiPresenterBehaviour.ShowProcess(parent.scene, parent.isFindGame);
				// The callback is skipped when ShowProcess returns null.
				if (process != null)
				{
					parent.processViewAction?.Invoke(process);
				}
			}

			private void Hide()
			{
				SharedUiPresenterBehaviour.HideProcess(parent.scene, parent.isFindGame);
			}
		}		
	}
	}
}
