/*
 * Holds an id and a tile colour for a fever bar spawn point.
 */
using UnityEngine;

public class EffectObj_Fever_FlyBase : MonoBehaviour
{
	public int id;
	public TileInfo.Color color;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
