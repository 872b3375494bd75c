using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result of an app request. RequestID is available only when the request succeeded, and To
    /// lists the recipients.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request id if the request was successful.
        /// </summary>
        /// <value>The request I.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets the list of recipients.
        /// </summary>
        /// <value>To.</value>
        IEnumerable<string> To { get; }
    }
}
