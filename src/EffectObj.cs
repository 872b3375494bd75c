/*
 * Abstract MonoBehaviour base with empty Start and Update.
 */
using UnityEngine;

public abstract class EffectObj : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
