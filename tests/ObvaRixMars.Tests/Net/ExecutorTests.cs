/*
 * Tests request execution against a local game server: the version check RootBehaviour runs at
 * start, an error status turned into an HttpException, and a refused connection reported as a
 * network error.
 */
using System;
using System.Reflection;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Util;
using ObvaRix.Mars.Scenes.Root;
using ObvaRix.Mars.Util;
using Xunit;

namespace ObvaRix.Mars.Net.Tests
{
    public class ExecutorTests
    {
        [Fact]
        public void The_version_check_passes_a_supported_version_and_ends_an_older_one_in_InvalidVersionException()
        {
            using (new GameServerFixture("1.0"))
            {
                // The server's minimum is 1.0, so "1.2.0 beta" passes despite its text suffix,
                // while "0.9" is below the minimum and ends in an error.
                Assert.True(CheckVersion("1.2.0 beta").value);
                Assert.IsType<InvalidVersionException>(CheckVersion("0.9").error);
            }
        }

        private static (bool value, Exception error) CheckVersion(string appVersion)
        {
            // The version under test is read from APP_VERSION; the finally block clears it so
            // later tests see no value, even when the call throws.
            Environment.SetEnvironmentVariable("APP_VERSION", appVersion);
            try
            {
                // CanWorkWithVersion is private and static, so it is found through reflection and
                // invoked with no target and no arguments.
                var check = typeof(RootBehaviour).GetMethod("CanWorkWithVersion", BindingFlags.NonPublic | BindingFlags.Static);
                return GameServerFixture.Await((IObservable<bool>) check.Invoke(null, null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("APP_VERSION", null);
            }
        }

        [Fact]
        public void An_error_answer_becomes_an_HttpException_with_the_error_body()
        {
            using (new GameServerFixture())
            {
                var (_, error) = GameServerFixture.Await(Executor.Execute(new GetErrorRequest(503)));

                var exception = Assert.IsType<HttpException>(error);
                Assert.False(exception.IsNetworkError);
                Assert.Equal("TestError", exception.GetErrorMessage().Name);
                Assert.Equal("Error (503)", exception.GetTextForPopup().title);
            }
        }

        [Fact]
        public void A_refused_connection_is_a_network_error()
        {
            GameServerFixture.PointAt($"http://127.0.0.1:{GameServerFixture.FreePort()}");

            var (_, error) = GameServerFixture.Await(Executor.Execute(new GetVersionRequest("1.0")));

            Assert.True(Assert.IsType<HttpException>(error).IsNetworkError);
            Assert.Null(((HttpException) error).GetErrorMessage());
        }
    }
}
