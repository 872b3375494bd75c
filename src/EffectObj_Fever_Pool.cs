/*
 * Runs the fever effect as a coroutine that keeps releasing waves of bars, one bar per spawn point
 * in flyBases. StartFever and StopFever start and stop that coroutine by name, so only a coroutine
 * started through StartFever can be stopped. Each wave picks one speed for all its bars, gives
 * each bar a random colour, size, horizontal offset and a 0 or 1 second delay. It then waits until
 * the bars are about halfway up the screen before the next wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectObj_Fever_Pool : MonoBehaviour
{
	public List<EffectObj_Fever_FlyBase> flyBases;
	public int speedRangeLow;
	public int speedRangeHigh;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void StartFever()
	{
		StartCoroutine("FeverRoutine");
	}

	public void StopFever()
	{
		StopCoroutine("FeverRoutine");
	}

	IEnumerator FeverRoutine()
	{
		Vector3 scale = new Vector3(1, 1);
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(0, 1.0f));
			yield return null;
			// Integer Random.Range excludes speedRangeHigh, so speed runs from speedRangeLow to
			// speedRangeHigh minus one.
			int speed = Random.Range(speedRangeLow, speedRangeHigh);
			float delay = 0;

			foreach (var flyBase in flyBases)
			{
				EffectObj_Fever_FlyBar feverFlyBar = ObjectPoolController.GetEffectFeverBar().GetComponent<EffectObj_Fever_FlyBar>();
				// Integer Random.Range(0, 2) gives a delay of 0 or 1 second.
				feverFlyBar.Init(Helper.GetColorValue(TileInfo.GetRandomColor()), speed, Random.Range(0, 2));
				delay = Mathf.Max(delay, feverFlyBar.delay);
				scale.x = Random.Range(0.8f, 1.5f);
				scale.y = Random.Range(0.8f, 1.5f);
				feverFlyBar.transform.parent = flyBase.transform;
				feverFlyBar.transform.localScale = scale;
				feverFlyBar.transform.localPosition = new Vector3(Random.Range(-20, 20), 0);
			}

			// Half the screen height's travel time plus the longest delay in the wave.
			yield return new WaitForSeconds(Helper.SCREEN_HEIGHT/speed * 0.5f + delay);
		}
	}
}
