/*
 * Models board tiles: a Tile ties a row number to a TileInfo holding its colour and a probability
 * value. TileInfo also picks random primary or secondary colours, steps through the primaries, and
 * loads colour sprites from the Tile resource folder, caching each one in a static dictionary on
 * first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Tile{
	public int rowID;
	public TileInfo tileInfo;

	public Tile(){
	}
	public Tile(int rowID){
		this.rowID = rowID;
	}
}

[Serializable]
public class TileInfo{
	public const float WIDTH = 85f;
	public const float HEIGHT = 85f;
	public const float HALF_HEIGHT = 42.5f;
	public enum Color{
		Red,
		Yellow,
		Blue,
		/// <summary>
		/// Length counts the three primaries before it, so the random and cycling helpers that
		/// range up to it only yield Red, Yellow or Blue.
		/// </summary>
		Length,
		Purple,
		Green,
		Orange,
		Rainbow,
		None,
		/// <summary>
		/// What palette tiles are painted during fever, when every block matches.
		/// </summary>
		All
	}
	public Color color;
	public float probability;
	public Transform transform;
	private static Dictionary<Color, Sprite> colorSpriteDict = new Dictionary<Color, Sprite>();
	private static Dictionary<Color, Sprite> colorShadowSpriteDict = new Dictionary<Color, Sprite>();

	public TileInfo(){
		this.color = Color.Red;
		this.probability = 0;
	}
	public TileInfo(Color color, float probability){
		this.color = color;
		this.probability = probability;
	}
	public TileInfo(float probability){
		this.color = GetRandomColor();
		this.probability = probability;
	}

	public static TileInfo CreateTileExcludeColor(Color excludeColor, float probability){
		Color color = GetRandomColorExclude(excludeColor);
		return new TileInfo(color, probability);
	}
	public static bool IsSecondaryColor(Color color){
		// The check relies on enum order and covers exactly Purple, Green and Orange.
		if(color >= Color.Purple && color <= Color.Orange){
			return true;
		}
		return false;
	}
	public static Color GetNextPrimaryColor(Color color){
		int colorIndex = (int)color;
		// Wraps at Length: for example, Blue (2) becomes 3 % 3 = 0, which is Red.
		return (Color)(++colorIndex % (int)Color.Length);
	}
	public static Color GetRandomColor(){
		return (Color)(UnityEngine.Random.Range(0, (int)Color.Length));
	}
	public static Color GetRandomSecondaryColor(){
		// Range's int upper bound is exclusive, hence the +1 to include Orange; the values 4 to 6
		// come out.
		return (Color)(UnityEngine.Random.Range((int)Color.Purple, (int)Color.Orange+1));
	}
	public static Color GetRandomColorExclude(Color excludeColor){
		// If excludeColor is not a primary, nothing is removed and all three primaries stay
		// possible.
		List<int> colorIndexList = new List<int>();
		for(int i=0; i<(int)Color.Length; i++){
			if((int)excludeColor != i){
				colorIndexList.Add(i);
			}
		}
		return (Color)(colorIndexList[UnityEngine.Random.Range(0, colorIndexList.Count)]);
	}
	public static Color GetRandomColorExclude(params Color[] excludeColors){
		List<int> colorIndexList = new List<int>();
			// With no arguments, nothing is excluded and all three primaries remain candidates.
			List<Color> excludeColorList = new List<Color>(excludeColors);
		for(int i=0; i<(int)Color.Length; i++){
			if(!excludeColorList.Contains((Color)i)){
				colorIndexList.Add(i);
			}
		}
		return (Color)(colorIndexList[UnityEngine.Random.Range(0, colorIndexList.Count)]);
	}
	public static Color GetRandomSecondaryColorExclude(Color excludeColor){
		List<int> colorIndexList = new List<int>();
		for(int i=(int)Color.Purple; i<(int)Color.Orange+1; i++){
			if((int)excludeColor != i){
				colorIndexList.Add(i);
			}
		}
		return (Color)(colorIndexList[UnityEngine.Random.Range(0, colorIndexList.Count)]);
	}
	public static Sprite GetColorSprite(Color color){
		if(!colorSpriteDict.ContainsKey(color)){
			// The path is built from the enum name, so Blue loads "Tile/Tile_Blue".
			colorSpriteDict.Add(color, Resources.Load<Sprite>("Tile/Tile_" + color));
		}
		return colorSpriteDict[color];
	}
	public static Sprite GetColorShadowSprite(Color color){
		if(!colorShadowSpriteDict.ContainsKey(color)){
			colorShadowSpriteDict.Add(color, Resources.Load<Sprite>("Tile/Tile_" + color + "_Shadow"));
		}
		return colorShadowSpriteDict[color];
	}
}
