using System.Collections.Generic;
using Facebook.Unity;

namespace Facebook.Unity
{
    /// <summary>
    /// Result interface that includes app link data if it was found. To find the
    /// life cycle of a Unity URL, refer to
    /// https://developers.facebook.com/docs/unity/gettingstarted/#appevents.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets url. For iOS refer to the url_schemes setting in Info.plist.
        /// For Android refer to the android:host setting of an intent-filter in
        /// AndroidManifest.xml.
        /// </summary>
        /// <value>The URL.</value>
        string Url { get; }
        
        /// <summary>
        /// Gets the target url.
        /// </summary>
        /// <value>The target URL.</value>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the raw referer.
        /// </summary>
        /// <value>The referer app link.</value>
        string Ref { get; }

        /// <summary>
        /// Gets other publisher supplied data.
        /// </summary>
        /// <value>The extras.</value>
        IDictionary<string, object> Extras { get; }
    }
}
