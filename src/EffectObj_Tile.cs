/*
 * Base for pooled tile effects: Play moves the effect to a world position and calls the
 * overridable StartEffect. Subclasses end through DestroyRoutine, which returns the object to the
 * pool.
 */
using UnityEngine;
using System.Collections;

public class EffectObj_Tile : MonoBehaviour
{
	public enum Type
	{
		Blast,
		Length,
	}
	public Type type;

	public void Play(Vector3 pos, TileInfo.Color color)
	{
		transform.position = pos;
		StartEffect(color);
	}

	/// <summary>
	/// Runs the effect in blue from the inspector's context menu, without moving it.
	/// </summary>
	[ContextMenu("Debug")]
	public void TestPlay()
	{
		StartEffect(TileInfo.Color.Blue);
	}

	protected virtual void StartEffect(TileInfo.Color color)
	{
	}

	/// <summary>
	/// Returns the effect to the pool after the given seconds.
	/// </summary>
	protected IEnumerator DestroyRoutine(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy();
	}

	protected void Destroy()
	{
		ObjectPoolController.Destroy(transform);
	}
}
