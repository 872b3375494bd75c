// Stand-in for the Facebook SDK (Facebook.Unity.FB): the local user signs in with the permissions asked for.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public interface IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            IsInitialized = true;
            Debug.Log("FB: initialized");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Sign-in always succeeds at once with no dialog in this stub, unlike the real SDK,
            // which shows a login flow and reports its result later.
            IsLoggedIn = true;
            Debug.Log("FB: local user signed in with publish permissions " + (permissions == null ? "(default)" : string.Join(", ", permissions)));
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        class LoginResult : ILoginResult
        {
        }
    }
}
