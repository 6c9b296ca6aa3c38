using System;
using UniRx;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Accounts
{
    /// <summary>
    /// Holds the account that the game plays with: the stored one, or a new anonymous one for
    /// this device.
    /// </summary>
    public class AuthorizationManager
    {
        public static AuthorizationManager Instance { get; } = new AuthorizationManager();

        /// <summary>
        /// Kept in PrefsStorage; null when the player has none yet.
        /// </summary>
        public Account CurrentAccount
        {
            get => PrefsStorage.Instance.Account;
            set => PrefsStorage.Instance.Account = value;
        }

        public bool HasConnectedAccount => CurrentAccount != null && CurrentAccount.AccountType != AccountType.Anonymous;

        /// <summary>
        /// The stored account, else one that the server makes for this device, which is then
        /// stored.
        /// </summary>
        public IObservable<Account> Authorize(bool withPopup = false)
        {
            var account = CurrentAccount;
            if (account != null)
            {
                return Observable.Return(account);
            }

            return Executor.Execute<AuthResult>(new GetAnonymousAuth(), withPopup)
                .Select(result => CurrentAccount = new Account(result.Player, result.Token));
        }
    }
}
