/*
 * Enumerates three HTTP verbs; GET comes first, so it is 0 and the default value.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }
}
