/*
 * Ends a game in play when any collider enters this trigger, in both the main and the test-level
 * controller.
 */
using UnityEngine;

public class BottomTrigger : MonoBehaviour
{
	void Start ()
	{
		Debug.Log("fwfew");
	}

	void Update ()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(GameController.currentState == GameState.Playing)
		{
			GameController.ChangeState(GameState.End);
		}

		if(TestLevel_GameController.currentState == GameState.Playing)
		{
			TestLevel_GameController.ChangeState(GameState.End);
		}
	}
}
