/*
 * Declares an internal interface of two methods, each taking one string argument.
 */
using UnityEngine;

namespace AudienceNetwork
{
    interface IAdSettingsBridge{
      void addTestDevice(string deviceID);
      void setUrlPrefix(string urlPrefix);
    }
} //namespace AudienceNetwork
