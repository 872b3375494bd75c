using UnityEngine;

public class TileRowObj : MonoBehaviour 
{
	public bool isHasTarget = false;

	private float remainingDistance = 0;
	
	public float speed = 60;

	void Start () 
	{
	}

	/// <summary>
	/// Disabling clears the target so that a reused row moves freely.
	/// </summary>
	void OnDisable()
	{
		isHasTarget = false;
	}

	public void SetTargetPosition(float distance)
	{
		isHasTarget = true;
		remainingDistance = distance;
	}

	void Update () 
	{
		// While a tutorial step shows, only the row the step drops moves (to its target); rows that a
		// missed launch adds under it wait, so the step does not hurry the player.
		if(InGameController.isPause || InGameController.isFreeze || (TutorialController.instance.isTutorial && !isHasTarget))
			return;

		// With a target, the row stops once the remaining distance drops below zero.
		if(isHasTarget && remainingDistance < 0)
			return;

		transform.Translate(0, -speed * Time.deltaTime, 0);

		if(isHasTarget)
		{
			remainingDistance -= speed * Time.deltaTime;

			// Runs on a single frame only, since later frames return early.
			if(remainingDistance < 0)
				TutorialController.instance.NextTutorial();
		}
	}
}
