/*
 * Loads a Resources asset asynchronously as an observable. It emits the asset cast to T, or null
 * when the request holds no asset or the asset is of another type.
 */
using UniRx;
using UnityEngine;


namespace ObvaRix.Mars.Util
{
    public static class RichResources
    {
        public static System.IObservable<T> LoadAsync<T>(string path) where T : Object
        {
            return Resources.LoadAsync<T>(path).AsObservable().Select(r =>
            {
                ResourceRequest request = r as ResourceRequest;
                T resource = default(T);

                  if (null != request && null != request.asset )
                {
                    resource = request.asset as T;
                }
                return resource;
            });
        }
    }
}
