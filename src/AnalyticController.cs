/*
 * Thin static pass-through to Unity Analytics that logs each report before sending it;
 * DontDestroyOnLoad keeps its object alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticController : MonoBehaviour {

	// Use this for initialization
	void Awake ()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start ()
    {
	}

    public static void ReportTransaction(string productID, decimal price, string currency)
    {
        Debug.Log("Report Transaction: "+productID);
        UnityEngine.Analytics.Analytics.Transaction(productID, price, currency);
    }

    public static void ReportEvent(string eventName)
    {
        Debug.Log("Report Event: " + eventName);
        // The one-argument overload sends an empty parameter dictionary rather than null.
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, new Dictionary<string, object>());
    }

    public static void ReportEvent(string eventName, Dictionary<string, object> eventData)
    {
        Debug.Log("Report Event: " + eventName);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
    }
}
