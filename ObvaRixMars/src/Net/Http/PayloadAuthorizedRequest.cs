/*
 * Holds a request body fixed at construction, given as bytes or as a string encoded to UTF-8, and
 * hands it out through Payload.
 */
using System.Text;
using ObvaRix.Mars.Accounts;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// An authorized request with a body; a string body goes as UTF-8.
    /// </summary>
    public abstract class PayloadAuthorizedRequest : BaseAuthorizedRequest
    {
        private readonly byte[] payload;

        protected PayloadAuthorizedRequest(byte[] payload)
        {
            this.payload = payload;
        }

        protected PayloadAuthorizedRequest(string json)
            : this(Encoding.UTF8.GetBytes(json))
        {
        }

        /// <summary>
        /// Passes the account to the base constructor, while the other two constructors call the
        /// parameterless one; the JSON is encoded the same way.
        /// </summary>
        protected PayloadAuthorizedRequest(string json, Account account)
            : base(account)
        {
            payload = Encoding.UTF8.GetBytes(json);
        }

        internal override byte[] Payload => payload;
    }
}
