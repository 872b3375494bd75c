using UnityEngine;

using DG.Tweening;

public class SkillRingSegmentObj : MonoBehaviour
{
	public SpriteRenderer renderer;
	public SpriteRenderer iconRenderer;

	float angleY = 0;

	/// <summary>
	/// DestroyImmediate removes the segment in the same frame.
	/// </summary>
	public void Destroy()
	{
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// The segment of a cast skill shrinks away, then is destroyed.
	/// </summary>
	public void ConsumeDestroy()
	{
		transform.DOScale(Vector3.zero, 0.3f).OnComplete(Destroy);
	}

	public void ResetTransform(Transform parent, float angleY)
	{
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localEulerAngles = new Vector3(0, 0, angleY);
		this.angleY = angleY;
	}

	/// <summary>
	/// Call ResetTransform first; the icon counter-rotation uses the stored angleY.
	/// </summary>
	public void Init(Sprite segmentSprite, Color segmentColor, Sprite icon)
	{
		renderer.sprite = segmentSprite;
		renderer.color = segmentColor;
		iconRenderer.sprite = icon;
		// Counter-rotating by -angleY keeps the icon upright whatever the segment angle.
		iconRenderer.transform.localEulerAngles = new Vector3(0, 0, -angleY);
	}

	public void Arrange(float angleY, Sprite segmentSprite)
	{
		transform.localEulerAngles = new Vector3(0, 0, angleY);
		iconRenderer.transform.localEulerAngles = new Vector3(0, 0, -angleY);
		renderer.sprite = segmentSprite;
		this.angleY = angleY;
	}
}
