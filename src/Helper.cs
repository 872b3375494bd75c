/*
 * Static helpers shared across the game: a screen width derived from a fixed 1136-unit height,
 * three colour lookup tables, JSON conversion for levels and tutorials, achievement loading from a
 * resource, colour mixing, 2D angle math, hex colour parsing and a coin check for skills. The text
 * entry points Text2Levels and Text2Tutorials parse a string and hand the JSONObject to
 * Json2Levels and Json2Tutorials. Json2Tutorials in turn uses Text2Color. The only mutable state
 * is the cached screen width; the colour dictionaries are filled once at type load and only read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Contain useful calculation functions
/// </summary>
public class Helper : MonoBehaviour {

	public const int NUM_SKILL = 3;

	#region Screen Define
	public const float SCREEN_HEIGHT = 1136;
	public const float SCREEN_HEIGHT_2X = SCREEN_HEIGHT * 2;
	/// <summary>
	/// Cached result of screenWidth; zero means it has not been computed yet, so it is worked out
	/// once and later resolution changes are not picked up.
	/// </summary>
	private static float _screenWidth;
	public static float screenWidth {
		get {
			if (_screenWidth == 0) {
				// Keeps the aspect ratio while fixing the height at 1136, e.g. a 750x1334 screen
				// gives 1136*750/1334 ≈ 638.7 units.
				_screenWidth = SCREEN_HEIGHT * Screen.width / Screen.height;
			}
			return _screenWidth;
		}
	}
	#endregion

	
	#region Color Value Dictionary

	// Tile Value Dictionary
	private static Dictionary<TileInfo.Color, Color> colorValueDict = new Dictionary<TileInfo.Color, Color> {
		{ TileInfo.Color.Red, new Color(178f/255,0f/255,59f/255) },
		{ TileInfo.Color.Blue, new Color(0f/255,137f/255,162f/255) },
		{ TileInfo.Color.Yellow, new Color(239f/255,214f/255,0f/255) },
		{ TileInfo.Color.Green, new Color(18f/255,158f/255,87f/255) },
		{ TileInfo.Color.Orange, new Color(222f/255,137f/255,28f/255) },
		{ TileInfo.Color.Purple, new Color(108f/255,29f/255,177f/255) }
	};
	
	// Tile Value Dictionary for Tile
	private static Dictionary<TileInfo.Color, Color> colorValueTileDict = new Dictionary<TileInfo.Color, Color> {
		{ TileInfo.Color.Red, new Color(254f/255, 216f/255, 243f/255) },
		{ TileInfo.Color.Blue, new Color(176f/255,251f/255, 254f/255) },
		{ TileInfo.Color.Yellow, new Color(254f/255,250f/255,143f/255) }
	};
	
	// Color Value Dictionary for Skill
	private static Dictionary<TileInfo.Color, Color> colorValueSkillDict = new Dictionary<TileInfo.Color, Color> {
		{ TileInfo.Color.Green, new Color( 191f/255, 254f/255, 184f/255) },
		{ TileInfo.Color.Orange, new Color( 255f/255, 218f/255, 130f/255) },
		{ TileInfo.Color.Purple, new Color( 226f/255, 186f/255, 255f/255) }
	};

	#endregion


	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Returns the x of the first column's centre so that numColumn columns of TileInfo.WIDTH are
	/// centred on 0. For example, 4 columns of width W start at -2W + W/2 = -1.5W, giving centres
	/// at -1.5W, -0.5W, 0.5W and 1.5W.
	/// </summary>
	public static float GetColumnStartPos(int numColumn) {
		return - TileInfo.WIDTH * numColumn / 2f + TileInfo.WIDTH/2f;
	}
	
	
	#region Helper Functions for Level
	
	/// <summary>
	/// Levels to json.
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="levels">Levels.</param>
	public static JSONObject Levels2Json(List<Level> levels) {
		// Produces {"Levels":[...]} with the same keys Json2Levels reads, so a field renamed here
		// must be renamed there too; numColor is not part of this format.
		JSONObject jsonObj = new JSONObject();
		JSONObject levelsJson = new JSONObject();
		
		foreach (Level level in levels) {
			JSONObject levelJson = new JSONObject();
			levelJson.AddField("ID", level.id);
			levelJson.AddField("NumRow", level.numRow);
			levelJson.AddField("NumColumn", level.numColumn);
			levelJson.AddField("DropSpeed", level.tileDropSpeed);
			levelJson.AddField("ScoreToComplete", level.scoreToComplete);
			levelJson.AddField("PrimaryTileInitialDifficulty", level.primaryTileInitialDifficulty);
			levelJson.AddField("PrimaryTileDifficulty", level.primaryTileDifficulty);
			levelJson.AddField("SecondaryTileDifficulty", level.secondaryTileDifficulty);
			levelsJson.Add(levelJson);
		}
		
		jsonObj.AddField("Levels", levelsJson);
		return jsonObj;
	}
	
	/// <summary>
	/// Texts to levels.
	/// </summary>
	/// <returns>The to levels.</returns>
	/// <param name="levelsJsonText">Levels json text.</param>
	public static List<Level> Text2Levels(string levelsJsonText) {
		JSONObject jsonObj = new JSONObject( levelsJsonText );
		// Logs the whole parsed document pretty-printed before converting it.
		Debug.Log (jsonObj.print (true));
		return Json2Levels( jsonObj );
	}
	
	/// <summary>
	/// Jsons to levels.
	/// </summary>
	/// <returns>The to levels.</returns>
	/// <param name="levelsJson">Levels json.</param>
	public static List<Level> Json2Levels(JSONObject levelsJson) {
		List<Level> levels = new List<Level> ();
		// The input must have a "Levels" field holding an array; each element becomes one Level,
		// in array order.
		JSONObject json = levelsJson.GetField ("Levels");
		List<JSONObject> list = json.list;
		
		foreach (JSONObject levelJson in list) {
			Level level = new Level();
			levelJson.GetField (ref level.id, "ID");
			levelJson.GetField (ref level.numRow, "NumRow");
			levelJson.GetField (ref level.numColumn, "NumColumn");
			levelJson.GetField (ref level.tileDropSpeed, "DropSpeed");
			levelJson.GetField (ref level.scoreToComplete, "ScoreToComplete");
			levelJson.GetField (ref level.primaryTileInitialDifficulty, "PrimaryTileInitialDifficulty");
			levelJson.GetField (ref level.primaryTileDifficulty, "PrimaryTileDifficulty");
			levelJson.GetField (ref level.secondaryTileDifficulty, "SecondaryTileDifficulty");
			levels.Add(level);
		}
		
		return levels;
	}
	#endregion
	
	#region Helper Function for Achievement
	
	/// <summary>
	/// Reads the achievement data.
	/// </summary>
	/// <returns>The achievement data.</returns>
	public static List<AchievementInfo> ReadAchievementData() {
		// Loads the achievement table from the Resources folder; the JSON's first top-level
		// element holds one object per achievement.
		TextAsset textAsset = Resources.Load<TextAsset>("Texts/AchievementInfo");
		
		List<AchievementInfo> achievements = new List<AchievementInfo>();
		
		JSONObject jsonObj = new JSONObject(textAsset.text);
		jsonObj = jsonObj.list [0];
		
		/*** Reading labels in Row ***/
		foreach (JSONObject infoJson in jsonObj.list) {
			
			AchievementInfo info = new AchievementInfo();
			info.code = infoJson["Code"].str;
			info.code_google = infoJson["Code_Google"].str;
			// Every value is stored as a string, so Type must match an AchievementInfo.Type name
			// exactly (Enum.Parse is case-sensitive here), and ExtraCondition must be integer
			// text, or the parse throws and no list is returned.
			info.type = (AchievementInfo.Type)System.Enum.Parse(typeof(AchievementInfo.Type), infoJson ["Type"].str);
			info.extraCondition = int.Parse (infoJson ["ExtraCondition"].str);
			info.extraCondition_str = infoJson ["ExtraCondition_STR"].str;
			
			achievements.Add( info );			
		}
		
		return achievements;
	}
	
	#endregion
	

	#region Helper Functions for Tutorial
	
	/// <summary>
	/// Tutorials to json.
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="tutorials">Tutorials.</param>
	public static JSONObject Tutorials2Json(List<TutorialInfo> tutorials) {
		JSONObject jsonObj = new JSONObject();
		JSONObject tutorialsJson = new JSONObject();
		
		foreach (TutorialInfo tutorial in tutorials) {
			JSONObject tutorialJson = new JSONObject();
			tutorialJson.AddField("Message", tutorial.message);
			tutorialJson.AddField("AnimationName", tutorial.animationName);
			tutorialJson.AddField("CanChangeColor", tutorial.canChangeColor);
			tutorialJson.AddField("CanInputPalette", tutorial.canInputPalette);
			tutorialJson.AddField("CanLaunch", tutorial.canLaunch);
			tutorialJson.AddField("CanSkill", tutorial.canSkill);
			// The colour is written as its enum name so Json2Tutorials can turn it back with
			// Text2Color.
			tutorialJson.AddField("CustomTileColor", tutorial.customTileColor.ToString());
			tutorialsJson.Add(tutorialJson);
		}
		
		jsonObj.AddField("Tutorials", tutorialsJson);
		return jsonObj;
	}
	
	/// <summary>
	/// Texts to tutorials.
	/// </summary>
	/// <returns>The tutorials.</returns>
	/// <param name="tutorialsJsonText">Tutorials json text.</param>
	public static List<TutorialInfo> Text2Tutorials(string tutorialsJsonText) {
		JSONObject jsonObj = new JSONObject( tutorialsJsonText );
		Debug.Log (jsonObj.print (true));
		return Json2Tutorials( jsonObj );
	}
	
	/// <summary>
	/// Jsons to tutorials.
	/// </summary>
	/// <returns>The tutorials.</returns>
	/// <param name="tutorialsJson">Tutorials json.</param>
	public static List<TutorialInfo> Json2Tutorials(JSONObject tutorialsJson) {
		List<TutorialInfo> tutorials = new List<TutorialInfo> ();
		// Mirrors Tutorials2Json: expects a "Tutorials" array and reads the same keys back.
		JSONObject json = tutorialsJson.GetField ("Tutorials");
		List<JSONObject> list = json.list;
		
		foreach (JSONObject tutorialJson in list) {
			TutorialInfo tutorial = new TutorialInfo();
			tutorialJson.GetField (ref tutorial.message, "Message");
			tutorialJson.GetField (ref tutorial.animationName, "AnimationName");
			tutorialJson.GetField (ref tutorial.canChangeColor, "CanChangeColor");
			tutorialJson.GetField (ref tutorial.canInputPalette, "CanInputPalette");
			tutorialJson.GetField (ref tutorial.canLaunch, "CanLaunch");
			tutorialJson.GetField (ref tutorial.canSkill, "CanSkill");
			string customTileColorName = string.Empty;
			tutorialJson.GetField (ref customTileColorName, "CustomTileColor");
			tutorial.customTileColor = Text2Color(customTileColorName);
			
			tutorials.Add(tutorial);
		}
		
		return tutorials;
	}
	#endregion
	
	/// <summary>
	/// Enum.Parse accepts an exact TileInfo.Color name (or a numeric string) and throws on anything
	/// else, including an empty string.
	/// </summary>
	public static TileInfo.Color Text2Color(string text) {
		return (TileInfo.Color)System.Enum.Parse(typeof(TileInfo.Color), text);
	}
	
	#region Tile Value Function
	/// <summary>
	/// Gets the color value.
	/// </summary>
	/// <returns>The color value.</returns>
	/// <param name="color">Color.</param>
	public static Color GetColorValue(TileInfo.Color color) {
		// Colours missing from a table fall back to white: the tile table only has Red, Blue and
		// Yellow, and the skill table only Green, Orange and Purple.
		return colorValueDict.ContainsKey(color) ? colorValueDict[color] : Color.white;
	}
	
	/// <summary>
	/// Gets the color value for tile.
	/// </summary>
	/// <returns>The color value tile.</returns>
	/// <param name="color">Color.</param>
	public static Color GetTileColorValue(TileInfo.Color color) {
		return colorValueTileDict.ContainsKey(color) ? colorValueTileDict[color] : Color.white;
	}
	
	/// <summary>
	/// Gets the color value.
	/// </summary>
	/// <returns>The color value.</returns>
	/// <param name="color">Color.</param>
	public static Color GetSkillColorValue(TileInfo.Color color) {
		return colorValueSkillDict.ContainsKey(color) ? colorValueSkillDict[color] : Color.white;
	}
	
	/// <summary>
	/// Gets the secondary color.
	/// </summary>
	/// <returns>The secondary color.</returns>
	/// <param name="primary1">Primary1.</param>
	/// <param name="primary2">Primary2.</param>
	public static TileInfo.Color GetSecondaryColor(TileInfo.Color primary1, TileInfo.Color primary2) {
		// Mixing is order-independent, e.g. (Yellow, Blue) and (Blue, Yellow) both give Green;
		// mixing a colour with itself returns that colour.
		if(primary1 == primary2) return primary1;
		
		if( (primary1 == TileInfo.Color.Red && primary2 == TileInfo.Color.Yellow) || (primary1 == TileInfo.Color.Yellow && primary2 == TileInfo.Color.Red) ) {
			return TileInfo.Color.Orange;
		}
		
		if( (primary1 == TileInfo.Color.Yellow && primary2 == TileInfo.Color.Blue) || (primary1 == TileInfo.Color.Blue && primary2 == TileInfo.Color.Yellow) ) {
			return TileInfo.Color.Green;
		}
		
		if( (primary1 == TileInfo.Color.Blue && primary2 == TileInfo.Color.Red) || (primary1 == TileInfo.Color.Red && primary2 == TileInfo.Color.Blue) ) {
			return TileInfo.Color.Purple;
		}
		
		// Any pair that is not two different primaries, such as Red with Green, returns primary1
		// unchanged.
		return primary1;
	}
	#endregion
	
	
	#region Math for 2D angle
	/// <summary>
	/// Returns the counterclockwise angle in degrees from baseAxis to the direction from -&gt; to,
	/// in the range (0, 360]; an exact match with baseAxis gives 360 rather than 0.
	/// </summary>
	public static float Vector2Angle( Vector2 from, Vector2 to, Vector2 baseAxis) {
		Vector2 relativeTo = to - from;
		
		Vector2 relativeFrom = baseAxis;
		float angle = Vector2.Angle (relativeFrom, relativeTo);
		// Vector2.Angle is unsigned (0 to 180), so the z of the cross product picks the side:
		// positive means the target lies counterclockwise of baseAxis.
		if ( Vector3.Cross (relativeFrom, relativeTo).z > 0 ) {
			angle = 360 - angle;
		}
		// Together with the flip above this yields the counterclockwise angle. Trace with baseAxis
		// (0,1): target (-1,0) has cross z = 1, so 90 becomes 270 and then 90. Target (1,0) has z
		// = -1, so 90 is kept and becomes 270.
		angle = 360 - angle;
		return angle;
	}
	
	
	/// <summary>
	/// Rotates about the z axis by angle degrees, counterclockwise for positive angles. For
	/// example, (1,0,0) around the origin by 90 gives (0,1,0), which matches the direction
	/// convention of Vector2Angle.
	/// </summary>
	public static Vector3 RotatePointAroundPivot (Vector3 point, Vector3 pivot, float angle) {
		var dir = point - pivot; // get point direction relative to pivot
		dir = Quaternion.Euler(0, 0, angle) * dir; // rotate it
		point = dir + pivot; // calculate rotated point
		return point;
	}
	#endregion


	#region General Functions
	public static string[] DeserializeText(string input, char separator = ',') {
		// Split keeps empty entries, so "a,,b" yields three strings, the middle one empty.
		return input.Split (separator);
	}
	
	
	/// <summary>
	/// Parses "RRGGBB" or "RRGGBBAA", with or without a leading '#'; without AA the alpha is 1.
	/// </summary>
	public static Color ParseHexColorString(string hex) {
		hex = hex.TrimStart('#');
		// Needs at least six hex digits after the '#' is trimmed, or Substring throws; "#FF8000"
		// gives (1, 128/255 ≈ 0.502, 0, 1).
		float r = System.Convert.ToByte(hex.Substring(0, 2), 16) / 255f;
		float g = System.Convert.ToByte(hex.Substring(2, 2), 16) / 255f;
		float b = System.Convert.ToByte(hex.Substring(4, 2), 16) / 255f;
		// With seven digits the seventh is ignored and alpha stays 1.
		float a = hex.Length >= 8 ? System.Convert.ToByte(hex.Substring(6, 2), 16) / 255f : 1f;
		return new Color(r, g, b, a);
	}
	
	
	/// <summary>
	/// Returns true as soon as one skill that is not yet owned costs no more than the current
	/// coins. It returns false when every priced skill is owned or too expensive, and also when the
	/// price table is empty.
	/// </summary>
	public static bool IsAffordSkill () {
		// Can buy skill(s).
		foreach (KeyValuePair<Skill.Type, int> kp in GameConfig.instance.skillPriceDict) {
			if ( GameData.isOwnedSkill(kp.Key) ) continue;

			if ( GameData.currentCoin >= kp.Value) {
				return true;
			}
		}
		return false;
	}
	#endregion
}
