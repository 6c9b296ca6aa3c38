using System;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Native
{
    /// <summary>
    /// Game Center's identity verification: the signature that lets the server check the signed-in
    /// Game Center player. Game Center is there only on Apple devices; elsewhere its local player
    /// is never signed in, and Authorize ends with an error.
    /// </summary>
    public class GameCenterBehaviour : MonoBehaviour
    {
        private static GameCenterBehaviour instance;

        /// <summary>
        /// Made on first use, and kept across scenes.
        /// </summary>
        public static GameCenterBehaviour Instance
        {
            get
            {
                if (instance == null)
                {
                    var holder = new GameObject(nameof(GameCenterBehaviour));
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<GameCenterBehaviour>();
                }

                return instance;
            }
        }

        public IObservable<Signature> Authorize()
        {
            if (!Social.localUser.authenticated)
            {
                return Observable.Throw<Signature>(new InvalidOperationException("Game Center: the local player is not signed in"));
            }

            return Observable.Throw<Signature>(new PlatformNotSupportedException("Game Center: identity verification needs an Apple device"));
        }

        public class Signature
        {
            public string TimeStamp { get; set; }

            public string PublicKeyUrl { get; set; }

            public string SaltBase64 { get; set; }

            public string SignatureBase64 { get; set; }
        }
    }
}
