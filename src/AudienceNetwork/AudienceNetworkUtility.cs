/*
 * Declares a callback delegate that receives a single boolean success flag.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBNativeAdHandlerValidationCallback(bool success);
}
