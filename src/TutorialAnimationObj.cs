using UnityEngine;

public class TutorialAnimationObj : MonoBehaviour
{
	public Animation animation;
	public GameObject tutorialFingerEffectObj;
	public GameObject tutorialFingerObj;
	public GameObject tutorialSkillObj;
	public SpriteRenderer[] blankImages;
	public SpriteRenderer[] singleTouchs;
	public SpriteRenderer[] doubleTouchs;
	public SpriteRenderer[] touchAnimObjs;
	public SpriteRenderer[] doubleTouchAnimObjs;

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

	/// <summary>
	/// As SetActive(bool), and shows the touch sprites for the finger count: two or more fingers
	/// show the double-touch ones, fewer the single-touch ones. Hiding turns every touch sprite off.
	/// </summary>
	public void SetActive(bool isSet, int fingers)
	{
		SetActive(isSet);
		bool isDouble = fingers >= 2;
		foreach (SpriteRenderer item in blankImages)
			item.enabled = isSet;
		foreach (SpriteRenderer item in singleTouchs)
			item.enabled = isSet && !isDouble;
		foreach (SpriteRenderer item in touchAnimObjs)
			item.enabled = isSet && !isDouble;
		foreach (SpriteRenderer item in doubleTouchs)
			item.enabled = isSet && isDouble;
		foreach (SpriteRenderer item in doubleTouchAnimObjs)
			item.enabled = isSet && isDouble;
	}
}
