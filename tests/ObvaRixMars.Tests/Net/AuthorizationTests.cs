/*
 * Authorizes with no current account against a local game server. It then checks that the server's
 * answer to the next request names the new player, and that the token is saved in PlayerPrefs
 * under "Account". A second Authorize, after the server is gone, must return the same account
 * object.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players.Boxes;
using UnityEngine;
using Xunit;

namespace ObvaRix.Mars.Net.Tests
{
    public class AuthorizationTests
    {
        [Fact]
        public void A_first_Authorize_stores_an_anonymous_account_whose_token_goes_with_the_next_request()
        {
            var manager = AuthorizationManager.Instance;
            // Cleared first so Authorize creates a new anonymous account; it is cleared again at
            // the end so later tests start without an account.
            manager.CurrentAccount = null;
            Account account;
            using (new GameServerFixture())
            {
                account = GameServerFixture.Await(manager.Authorize()).value;

                var (answer, error) = GameServerFixture.Await(Executor.Execute<AuthResult>(new GetBoxSpawnRequest()));

                Assert.Null(error);
                Assert.Equal(account.Id, answer.Player.PlayerId);
                Assert.Contains(account.Token, PlayerPrefs.GetString("Account"));
            }

            // The stored account is used again: the server is not asked.
            Assert.Same(account, GameServerFixture.Await(manager.Authorize()).value);
            Assert.Equal(AccountType.Anonymous, account.AccountType);
            manager.CurrentAccount = null;
        }
    }
}
