/*
 * Column of palette tiles shown or hidden together. When shown, the first numRowRemove tiles stay
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public class TileColumnObj : MonoBehaviour
{
	public List<PaletteTileObj> tileList;

	public bool isActive
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	}

	public void SetActive(bool isSet, int numRowRemove = 0)
	{
		if (isSet) 
		{
			gameObject.SetActive(true);

			// With 5 tiles and numRowRemove 2, tiles 0 and 1 stay hidden and tiles 2 to 4 grow in.
			int i = 0;
			foreach (var tileObj in tileList) 
			{
				tileObj.SetActive(i >= numRowRemove);
				i++;
			}
		}
		else
		{
			gameObject.SetActive(false);

			foreach (var tileObj in tileList) 
			{
				tileObj.SetActive(false);
			}
		}
	}
}
