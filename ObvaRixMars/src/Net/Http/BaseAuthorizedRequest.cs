/*
 * Adds a bearer Authorization header to the headers that BaseHttpRequest builds, taking the token
 * from the account held by this request.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// A request sent with an account's token, the current account's unless one is given.
    /// </summary>
    public abstract class BaseAuthorizedRequest : BaseHttpRequest
    {
        private const string Authorization = "Authorization";
        private readonly Account account;

        /// <summary>
        /// The current account is read when the request is constructed, so a later sign-in or
        /// sign-out does not change it.
        /// </summary>
        protected BaseAuthorizedRequest()
            : this(AuthorizationManager.Instance.CurrentAccount)
        {
        }

        protected BaseAuthorizedRequest(Account account)
        {
            this.account = account;
        }

        protected override Dictionary<string, string> Headers
        {
            get
            {
                var result = base.Headers;
                // With no account, the request goes out with no Authorization header.
                if (account != null)
                {
                    result.Add(Authorization, "Bearer " + account.Token);
                }

                return result;
            }
        }
    }
}
