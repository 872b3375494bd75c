/*
 * Palette tile that starts with no colour and is shown by growing to full size or hidden
 * instantly.
 */
using UnityEngine;

using DG.Tweening;

public class PaletteTileObj : TileObj
{
	void Start()
	{
		base.Start();
		color = TileInfo.Color.None;
	}

	Vector3 flyLocalPos;

	public void SetActive(bool isSet)
	{
		if (isSet) 
		{
			// Grows to full size over half a second; hiding sets scale to zero at once.
			transform.DOScale(Vector3.one, .5f);
		}
		else
		{
			transform.localScale = Vector3.zero;
		}
	}
}
