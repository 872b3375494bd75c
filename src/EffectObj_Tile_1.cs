/*
 * Blast tile effect: it sends each FlyLineObj outward at evenly spread angles with a randomly
 * chosen coloured sprite. It pools itself once the slowest line has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectObj_Tile_1 : EffectObj_Tile
{
	/// <summary>
	/// Shared by every instance; each sprite is loaded from Resources once per colour and variant.
	/// </summary>
	static Dictionary<string, Sprite> flyLineColorSpriteDict = new Dictionary<string, Sprite>();

	public FlyLineObj[] flyLines;

	/// <summary>
	/// colorID from 1 to 3
	/// </summary>
	/// <returns>The fly line color sprite.</returns>
	/// <param name="color">Color.</param>
	/// <param name="colorID">Color ID.</param>
	static Sprite GetFlyLineColorSprite(TileInfo.Color color, int colorID)
	{
		// The key joins colour name and variant, for example "Blue2".
		string key = color.ToString() + colorID;
		if(!flyLineColorSpriteDict.ContainsKey(key))
		{
			flyLineColorSpriteDict.Add(key, Resources.Load<Sprite>("Effect/Tile/Effect_Blast_" + color.ToString() + "-" + colorID));
		}

		return flyLineColorSpriteDict[key];
	}

	void Start ()
	{
		type = Type.Blast;
	}

	protected override void StartEffect(TileInfo.Color color)
	{
		float angle = 0;
		float delay = 0;
		float flyTime = 0;

		foreach (var flyLine in flyLines)
		{
			// Integer Random.Range(1, 4) picks a variant from 1 to 3.
			flyLine.spriteRenderer.sprite = GetFlyLineColorSprite(color, Random.Range(1, 4));
			flyLine.transform.localPosition = Vector3.zero;
			flyTime = flyLine.Fly(angle);

			// Tracks the longest flight plus delay, so no line is cut off when the effect is
			// pooled.
			if(delay < flyTime)
			{
				delay = flyTime;
			}

			// Even spread: with 8 lines each is 45 degrees from the next.
			angle += 360f/flyLines.Length;
		}

		StartCoroutine(DestroyRoutine(delay));
	}
}
