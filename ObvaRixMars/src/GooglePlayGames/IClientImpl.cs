using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using System;

namespace GooglePlayGames
{
	// The ClientImpl that should be used if we are build with the new Native SDK
	internal interface IClientImpl
	{
		/// <summary>
		/// The result arrives asynchronously via callback, as a status code plus the stats.
		/// </summary>
		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

		PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Gravity values follow android.view.Gravity bits.
        /// </summary>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        TokenClient CreateTokenClient(bool reset);
    }
}
