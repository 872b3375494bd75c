using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level.
/// </summary>
public class Level {
	/// <summary>
	/// The id.
	/// </summary>
	public int id;
	/// <summary>
	/// The number row.
	/// </summary>
	public int numRow;
	/// <summary>
	/// The number column.
	/// </summary>
	public int numColumn;
	/// <summary>
	/// The tile drop speed.
	/// </summary>
	public float tileDropSpeed;
	/// <summary>
	/// The score to complete.
	/// </summary>
	public int scoreToComplete;
	
	/// <summary>
	/// The primaryTileInitialDifficulty. mean the probability that spawn Primary Tiles at the begining.
	/// </summary>
	public float primaryTileInitialDifficulty;

	/// <summary>
	/// The primaryTileDifficulty.  mean the probability that spawn Primary Tiles in each row.
	/// </summary>
	public float primaryTileDifficulty;
	
	/// <summary>
	/// The secondaryTileDifficulty.  mean the probability that spawn Secondary Tiles in each row.
	/// </summary>
	public float secondaryTileDifficulty;

	/// <summary>
	/// The number of colours in play; a tutorial step sets it to the length of its colour sequence.
	/// </summary>
	public int numColor;
	
	/// <summary>
	/// The levels.
	/// </summary>
	private static List<Level> levels;
	/// <summary>
	/// Initializes a new instance of the <see cref="Level"/> class.
	/// </summary>
	public Level() {
		// Sentinels mark unset values: id -1, drop speed -1 and score -10. Json2Levels starts from
		// these, so any key absent from the file keeps them.
		id = -1;
		numRow = 0;
		numColumn = 0;
		tileDropSpeed = -1f;
		scoreToComplete = -10;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Level"/> class.
	/// </summary>
	/// <param name="numRow">Number row.</param>
	/// <param name="numColumn">Number column.</param>
	/// <param name="tileDropSpeed">Tile drop speed.</param>
	public Level(int numRow, int numColumn, float tileDropSpeed) {
		// Fields not assigned here stay at zero, so scoreToComplete is 0 and canMix is false.
		id = -1;
		this.numRow = numRow;
		this.numColumn = numColumn;
		this.tileDropSpeed = tileDropSpeed;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Level"/> class.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="numRow">Number row.</param>
	/// <param name="numColumn">Number column.</param>
	/// <param name="tileDropSpeed">Tile drop speed.</param>
	public Level(int id, int numRow, int numColumn, float tileDropSpeed) {
		// As above, scoreToComplete and the difficulties remain zero.
		this.id = id;
		this.numRow = numRow;
		this.numColumn = numColumn;
		this.tileDropSpeed = tileDropSpeed;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Level"/> class.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="numRow">Number row.</param>
	/// <param name="numColumn">Number column.</param>
	/// <param name="tileDropSpeed">Tile drop speed.</param>
	public Level(int id, int numRow, int numColumn, float tileDropSpeed, int scoreToComplete) {
		this.id = id;
		this.numRow = numRow;
		this.numColumn = numColumn;
		this.tileDropSpeed = tileDropSpeed;
		this.scoreToComplete = scoreToComplete;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Level"/> class.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="numRow">Number row.</param>
	/// <param name="numColumn">Number column.</param>
	/// <param name="tileDropSpeed">Tile drop speed.</param>
	public Level(int id, int numRow, int numColumn, float tileDropSpeed, 
	             int scoreToComplete, 
	             float primaryTileInitialDifficulty, float primaryTileDifficulty, float secondaryTileDifficulty) {
		this.id = id;
		this.numRow = numRow;
		this.numColumn = numColumn;
		this.tileDropSpeed = tileDropSpeed;
		this.scoreToComplete = scoreToComplete;
		this.primaryTileInitialDifficulty = primaryTileInitialDifficulty;
		this.primaryTileDifficulty = primaryTileDifficulty;
		this.secondaryTileDifficulty = secondaryTileDifficulty;
	}

	#region Properties
	/// <summary>
	/// Gets a value indicating whether this <see cref="Level"/> can mix.
	/// </summary>
	/// <value><c>true</c> if can mix; otherwise, <c>false</c>.</value>
	public bool canMix {
		get {
			// Mixing is enabled only when secondary tiles can spawn, that is, when their
			// probability is above zero.
			return secondaryTileDifficulty > 0;
		}
	}
	#endregion

	#region Static functions
	/// <summary>
	/// Gets the by I.
	/// </summary>
	/// <returns>The by I.</returns>
	/// <param name="id">Identifier.</param>
	public static Level GetByID( int id ) {
		// Loaded once on first use and kept for the life of the app.
		if(levels == null) ReadLevels();
		
		// Looks up by list position, not by the ID field, so the file order must match the IDs.
		// Any other index returns null.
		if (id >= 0 && id < levels.Count) {
			return levels[id];
		}
		
		return null;
	}

	/// <summary>
	/// Gets the level with this id; past the last defined level, a copy of the previous level (or,
	/// when none is given, of the last defined one) with this id and one random harder setting, so
	/// each extra level keeps the earlier increases and the loaded list is not changed.
	/// </summary>
	/// <returns>The level.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="previous">The level played before it, or null.</param>
	public static Level GetByID( int id, Level previous ) {
		Level nextLevel = GetByID(id);

		if (nextLevel == null)
		{
			nextLevel = (Level)(previous ?? levels[levels.Count - 1]).MemberwiseClone();
			nextLevel.id = id;

			int random = Random.Range(0, 4);
			switch (random)
			{
				case 0:
					nextLevel.scoreToComplete += 1;
					break;
				case 1:
					nextLevel.tileDropSpeed += 1;
					break;
				case 2:
					nextLevel.primaryTileDifficulty += 0.05F;
					break;
				case 3:
					nextLevel.secondaryTileDifficulty += 0.05F;
					break;
			}
		}

		return nextLevel;
	}
	
	/// <summary>
	/// Reads the levels.
	/// </summary>
	private static void ReadLevels() {
		levels = new List<Level>();

		// A missing Texts/Levels asset makes Resources.Load return null, and this line then
		// throws.
		levels = Helper.Text2Levels( Resources.Load<TextAsset>("Texts/Levels").text );
	}
	#endregion
}
