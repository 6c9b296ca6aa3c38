using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// A request to the meta server, declared by its [Path], its Method and the variables it
    /// overrides; Executor sends it.
    /// </summary>
    public abstract class BaseHttpRequest
    {
        protected abstract string Method { get; }

        /// <summary>
        /// Null when the request has no query.
        /// </summary>
        protected virtual Dictionary<string, string> QueryVariables => null;

        /// <summary>
        /// Fills the {name} placeholders of the path.
        /// </summary>
        protected virtual Dictionary<string, string> PathVariables => null;

        /// <summary>
        /// A new dictionary on every read, so overrides can add to it.
        /// </summary>
        protected virtual Dictionary<string, string> Headers => new Dictionary<string, string>();

        protected virtual string MimeType => null;

        /// <summary>
        /// The body; null when the request sends none.
        /// </summary>
        internal virtual byte[] Payload => null;

        /// <summary>
        /// The request for the meta server that Servers names.
        /// </summary>
        internal HttpRequestMessage ToHttpRequestMessage()
        {
            var server = Servers.Instance.Meta;
            if (string.IsNullOrEmpty(server))
            {
                throw new InvalidOperationException("No meta server: set " + Servers.MetaServersSetting);
            }

            var path = GetType().GetCustomAttribute<PathAttribute>().Path;
            if (PathVariables != null)
            {
                foreach (var variable in PathVariables)
                {
                    path = path.Replace("{" + variable.Key + "}", Uri.EscapeDataString(variable.Value ?? string.Empty));
                }
            }

            // Some paths are written without their leading slash.
            var url = server.TrimEnd('/') + "/" + path.TrimStart('/');
            var query = QueryVariables;
            if (query != null && query.Count > 0)
            {
                url += "?" + string.Join("&", query.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value ?? string.Empty)));
            }

            var message = new HttpRequestMessage(new HttpMethod(Method), url);
            foreach (var header in Headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            if (Payload != null)
            {
                message.Content = new ByteArrayContent(Payload);
                if (MimeType != null)
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", MimeType);
                }
            }

            return message;
        }
    }
}
