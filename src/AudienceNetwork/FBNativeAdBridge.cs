/*
 * Declares paired callback signatures: the public ones take nothing or an error string, and the
 * internal ones prepend an integer unique id.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();
    delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
    public delegate void FBNativeAdBridgeErrorCallback(string error);
    delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
} //namespace AudienceNetwork
