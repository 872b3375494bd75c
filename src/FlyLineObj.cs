/*
 * Animates one line of a blast: it flies outward to a random radius at a given angle, stretching
 * then shrinking in length while its sprite slides along it.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

public class FlyLineObj : MonoBehaviour
{
	public Transform sprite;
	public SpriteRenderer spriteRenderer;
	public int colorID;
	public float delay;
	public float radius = 100;
	public float scaleY = 1;

	public void Reset()
	{
	}

	/// <summary>
	/// With a radius of 100, flyTime is 0.8 seconds and scaleY is 1.6. The returned value adds the
	/// start delay so the caller can time the effect's end.
	/// </summary>
	public float Fly(float angle)
	{
		radius = Random.Range(80f, 150f);
		Vector3 pos = Helper.RotatePointAroundPivot(new Vector3(0, radius), Vector3.forward, angle);

		float flyTime = radius/100.0f * 0.8f;
		scaleY = 2.0f * flyTime;
		StartCoroutine(FlyRoutine(pos, flyTime));

		return flyTime + delay;
	}

	/// <summary>
	/// Starts after the delay and points the line toward its target. The Y-scale sequence grows
	/// over the first half of the time and shrinks to zero over the second.
	/// </summary>
	IEnumerator FlyRoutine(Vector3 targetPos, float time)
	{
		yield return new WaitForSeconds(delay);

		sprite.localPosition = new Vector3(0, 18);
		transform.eulerAngles = new Vector3(0, 0, Helper.Vector2Angle(Vector2.zero, targetPos, Vector2.up));
		transform.DOLocalMove(targetPos, time);

		// up/down
		Sequence sequence = DOTween.Sequence();
		sequence.Append(transform.DOScaleY(scaleY, time * 0.5f)).Append(transform.DOScaleY(0, time * 0.5f));

		sprite.DOLocalMoveY(-18, time);
	}
}
