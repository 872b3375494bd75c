using UnityEngine;

using DG.Tweening;

public class EffectObj_Tap : MonoBehaviour
{
	private Transform mTransform;
	private SpriteRenderer mRenderer;

	private Color resetColor;

	// Use this for initialization
	void Start ()
	{
		mTransform = transform;
		mRenderer = GetComponent<SpriteRenderer>();

		resetColor = new Color(1, 1, 1, 0.5f);
	}
	
	void Update ()
	{
	}

	/// <summary>
	/// Kills running tweens before resetting scale and tint; Start must have run first, because
	/// mTransform and mRenderer are set there.
	/// </summary>
	public void Reset()
	{
		mTransform.DOKill(false);
		mRenderer.DOKill(false);
		mTransform.localScale = Vector3.zero;
		mRenderer.color = resetColor;
	}

	/// <summary>
	/// Restarts at the tapped point, keeping its own depth, then grows while fading out.
	/// </summary>
	public void Play(Vector3 worldPosition)
	{
		Reset();
		mTransform.position = new Vector3(worldPosition.x, worldPosition.y, mTransform.position.z);
		mTransform.DOScale(Vector3.one, 0.3f);
		mRenderer.DOFade(0.0f, 0.3f);
	}
}
