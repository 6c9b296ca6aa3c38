using System.Text;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Util;
using Xunit;

namespace ObvaRix.Mars.Net.Tests
{
    public class ExecutorTests
    {
        [Fact]
        public void The_version_check_reads_true_from_a_supported_version_and_false_from_an_older_one()
        {
            using (new GameServerFixture("1.0"))
            {
                var supported = GameServerFixture.Await(Executor.Execute(new GetVersionRequest("1.2.0")));
                var older = GameServerFixture.Await(Executor.Execute(new GetVersionRequest("0.9")));

                Assert.Equal("true", Encoding.UTF8.GetString(supported.value.Bytes));
                Assert.Equal("false", Encoding.UTF8.GetString(older.value.Bytes));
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
                Assert.Equal("503", exception.GetErrorMessage().FailureId);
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
