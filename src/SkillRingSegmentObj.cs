using UnityEngine;

using DG.Tweening;

public class SkillRingSegmentObj : MonoBehaviour
{
	public SpriteRenderer renderer;
	public SpriteRenderer iconRenderer;

	float angleZ = 0;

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

	public void ResetTransform(Transform parent, float angleZ)
	{
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localEulerAngles = new Vector3(0, 0, angleZ);
		this.angleZ = angleZ;
	}

	/// <summary>
	/// Call ResetTransform first; the icon counter-rotation uses the stored angleZ.
	/// </summary>
	public void Init(Sprite segmentSprite, Color segmentColor, Sprite icon)
	{
		renderer.sprite = segmentSprite;
		renderer.color = segmentColor;
		iconRenderer.sprite = icon;
		// Counter-rotating by -angleZ keeps the icon upright whatever the segment angle.
		iconRenderer.transform.localEulerAngles = new Vector3(0, 0, -angleZ);
	}

	public void Arrange(float angleZ, Sprite segmentSprite)
	{
		transform.localEulerAngles = new Vector3(0, 0, angleZ);
		iconRenderer.transform.localEulerAngles = new Vector3(0, 0, -angleZ);
		renderer.sprite = segmentSprite;
		this.angleZ = angleZ;
	}
}
