using System;
using System.Text;
using Newtonsoft.Json;
using ObvaRix.Mars.Models;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// A request that did not reach the server (IsNetworkError), or that the server answered
    /// with an error status and, usually, an error body.
    /// </summary>
    public class HttpException : Exception
    {
        private readonly byte[] body;

        public HttpException(Exception networkError)
            : base("Network error: " + networkError.Message, networkError)
        {
            IsNetworkError = true;
        }

        public HttpException(int statusCode, byte[] body)
            : base($"HTTP {statusCode}: {Encoding.UTF8.GetString(body ?? new byte[0])}")
        {
            StatusCode = statusCode;
            this.body = body;
        }

        public bool IsNetworkError { get; }

        public int StatusCode { get; }

        /// <summary>
        /// The parsed error body; null when there is none or it is not JSON.
        /// </summary>
        public HttpErrorMessage GetErrorMessage()
        {
            if (body == null || body.Length == 0)
            {
                return null;
            }

            try
            {
                return Json.FromJson<HttpErrorMessage>(body);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
