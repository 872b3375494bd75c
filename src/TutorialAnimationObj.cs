using UnityEngine;

public class TutorialAnimationObj : MonoBehaviour
{
	public Animation animation;
	public GameObject tutorialFingerEffectObj;
	public GameObject tutorialFingerObj;
	public GameObject tutorialSkillObj;

	void Start ()
	{
	
	}

	public void StopAnimation()
	{
		animation.Stop();
		tutorialFingerEffectObj.SetActive(false);
		tutorialFingerObj.SetActive(false);
	}

	/// <summary>
	/// The finger is shown but the finger effect is not.
	/// </summary>
	public void PlayAnimation(string animationName)
	{
		animation.Play(animationName);
		tutorialFingerObj.SetActive(true);
	}

	public void SetActive(bool isSet)
	{
		tutorialFingerObj.SetActive(isSet);
		tutorialSkillObj.SetActive(isSet);
		if(!isSet)
		{
			tutorialFingerEffectObj.SetActive(false);
			// Hiding zeroes the skill object's scale; showing does not restore it.
			tutorialSkillObj.transform.localScale = Vector3.zero;
		}
	}
}
