/*
 * Declares paired callback signatures: the public ones take nothing or an error string, and the
 * internal ones add an integer unique id first.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);
    delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
} //namespace AudienceNetwork
