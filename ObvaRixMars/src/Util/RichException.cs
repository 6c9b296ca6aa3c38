using System;
using ObvaRix.Mars.Net.Http;

namespace ObvaRix.Mars.Util
{
    public static class RichException
    {
        /// <summary>
        /// The title and body that a popup shows for the error: a network error says so; a server
        /// error adds its failure id to the title. The error may be null.
        /// </summary>
        public static (string title, string body) GetTextForPopup(this Exception exception, string defaultTitle = null)
        {
            var title = defaultTitle ?? _.GetString("Error");
            var body = _.GetString("Something went wrong, please try again");
            if (exception is HttpException httpException)
            {
                if (httpException.IsNetworkError)
                {
                    return (_.GetString("Connection problem"), _.GetString("Please check your network connection and try again"));
                }

                var failureId = httpException.GetErrorMessage()?.FailureId;
                if (failureId != null)
                {
                    title = $"{title} ({failureId})";
                }
            }

            return (title, body);
        }
    }
}
