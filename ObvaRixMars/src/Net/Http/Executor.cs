using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UniRx;
using UnityEngine.SceneManagement;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// Sends the requests to the meta server. A request is sent when its stream is subscribed,
    /// and is given up when that subscription is disposed. The answer, or the HttpException that
    /// stands for a failure, is handed on on the main thread; with errorWithPopup a failure is also
    /// shown in an error popup in the current scene.
    /// </summary>
    public static partial class Executor
    {
        private static readonly HttpClient Client = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(Defines.HttpRequestTimeOut)
        };

        /// <summary>
        /// The answer read into T, which the caller names (it may differ from the request's [Emits]).
        /// </summary>
        public static IObservable<T> Execute<T>(BaseHttpRequest request, bool errorWithPopup = false)
            where T : IJsonSerializable
        {
            return Execute(request, errorWithPopup).Select(response => Json.FromJson<T>(response.Bytes));
        }

        /// <summary>
        /// The answer as it came.
        /// </summary>
        public static IObservable<ResponseWrapper> Execute(this BaseHttpRequest request, bool errorWithPopup = false)
        {
            var answer = Observable.Create<ResponseWrapper>(observer =>
                {
                    var cancel = new CancellationTokenSource();
                    SendAsync(request, cancel.Token).ContinueWith(task =>
                    {
                        if (task.IsCanceled)
                        {
                            return;
                        }

                        if (task.Exception != null)
                        {
                            observer.OnError(task.Exception.InnerException);
                            return;
                        }

                        observer.OnNext(task.Result);
                        observer.OnCompleted();
                    });
                    return Disposable.Create(cancel.Cancel);
                })
                .ObserveOnMainThread();
            return errorWithPopup ? answer.DoOnError(ShowErrorPopup) : answer;
        }

        /// <summary>
        /// The answer's text.
        /// </summary>
        public static async Task<string> ExecuteAsync(BaseHttpRequest request)
        {
            var response = await SendAsync(request, CancellationToken.None);
            return Encoding.UTF8.GetString(response.Bytes);
        }

        private static void ShowErrorPopup(Exception error)
        {
            var (title, body) = error.GetTextForPopup();
            var scene = NavigationSceneExtentions.GetNavigationScene(SceneManager.GetActiveScene().name);
            RxSharedUIPresenter.PopupObservable.ShowError(scene, title, body).Subscribe();
        }

        private static async Task<ResponseWrapper> SendAsync(BaseHttpRequest request, CancellationToken cancel)
        {
            HttpResponseMessage response;
            try
            {
                response = await Client.SendAsync(request.ToHttpRequestMessage(), cancel);
            }
            catch (HttpRequestException e)
            {
                throw new HttpException(e);
            }
            catch (TaskCanceledException e) when (!cancel.IsCancellationRequested)
            {
                // The timeout ran out.
                throw new HttpException(e);
            }

            var bytes = await response.Content.ReadAsByteArrayAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpException((int) response.StatusCode, bytes);
            }

            return new ResponseWrapper(bytes);
        }
    }
}
