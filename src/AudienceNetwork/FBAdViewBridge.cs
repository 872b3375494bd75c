/*
 * Defines three ad size choices and paired callback signatures: the public ones take nothing or an
 * error string, and the internal ones also take an integer unique id first.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50 = 0,
        BANNER_HEIGHT_90 = 1,
        RECTANGLE_HEIGHT_250 = 2
    }

    public delegate void FBAdViewBridgeCallback();
    delegate void FBAdViewBridgeExternalCallback(int uniqueId);
    public delegate void FBAdViewBridgeErrorCallback(string error);
    delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
} //namespace AudienceNetwork
