/*
 * Forwards every trigger entry, whatever the collider, to onPaletteLifeTriggered when a handler is
 * set.
 */
using UnityEngine;
using System;

public class PaletteLifeTrigger : MonoBehaviour
{
	public BoxCollider boxCollider;

	public Action onPaletteLifeTriggered;

	void Start ()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(onPaletteLifeTriggered != null)
			onPaletteLifeTriggered();
	}
}
