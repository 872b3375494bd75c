/*
 * Spawns rows of coloured block tiles for a level, keeps them per column, and resolves the
 * player's launched tiles against the lowest tile of each column. StartLevel copies the level's
 * settings and starts GenerateRowRoutine, which adds a row each time the board has moved one tile
 * height, until the level's row budget runs out. tiles holds one list per column with the lowest
 * tile at index 0, and tileRowObjs maps row IDs to the pooled row objects that parent the tiles.
 * MatchTiles breaks matching bottom tiles or pushes missed ones under the column, and row objects
 * go back to ObjectPoolController once they are empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// Controller để tạo ra các viên gạch trên bản đồ game dựa vào level
/// </summary>
public class PuzzleTileGenerator : MonoBehaviour
{
    public float tileFlyTime = 0.5f;

    public Transform tileParent;

    /// <summary>
    /// One list per column, lowest tile at index 0. Each Tile keeps its row ID because columns
    /// differ in length after breaks and pushes.
    /// </summary>
    List<List<Tile>> tiles;
    /// <summary>
    /// Row ID to row object. IDs below the first generated row appear when tiles are pushed under a
    /// column.
    /// </summary>
    Dictionary<int, Transform> tileRowObjs;
    Vector3 tileRowStartPos = new Vector3(0, 613, 0), rowTileStartPos;

    int tileRowCount;
    int numTileSpawn, numTileColumn;
    float tileDropSpeed;
    float primaryTileInitialDifficulty, primaryTileDifficulty, secondaryTileDifficulty;
    bool isNextLevel;
    /// <summary>
    /// Rows left until the next coin row. RandomCoinRowCount sets it to a value from 6 to 10,
    /// because the int Range excludes 11.
    /// </summary>
    int coinRowCount;

    void Start() {
        GameController.onGameStateChanged += OnGameStateChanged;
    }

    void OnDestroy() {
        GameController.onGameStateChanged -= OnGameStateChanged;
    }

    public void Init() {
        tiles = new List<List<Tile>>();
        tileRowCount = 0;
        for (int i = 0; i < numTileColumn; i++) {
            tiles.Add(new List<Tile>());
        }
        tileRowObjs = new Dictionary<int, Transform>();
    }

    public void Reset() {
        // Returns early when no level has been set up yet.
        if (tiles == null || tileRowObjs == null) {
            return;
        }
        foreach (var item in tiles) {
            foreach (var tile in item) {
                ObjectPoolController.Destroy(tile.tileInfo.transform);
            }
        }
        tiles.Clear();
        foreach (var item in tileRowObjs) {
            ObjectPoolController.Destroy(item.Value);
        }
    }

    public void StartLevel(Level level, bool isStartGenerate = true, bool isContinue = false) {
        Debug.Log("Start Level " + level.id);
     
            
        numTileColumn = level.numColumn;
        tileDropSpeed = level.tileDropSpeed;
        // Each spawned row uses up one unit of this budget, so the level spawns scoreToComplete
        // rows.
        numTileSpawn = level.scoreToComplete;
        primaryTileInitialDifficulty = level.primaryTileInitialDifficulty;
        primaryTileDifficulty = level.primaryTileDifficulty;
        secondaryTileDifficulty = level.secondaryTileDifficulty;
        // X position of column 0 inside a row. Column c sits c tile widths to its right.
        rowTileStartPos = new Vector3(Helper.GetColumnStartPos(numTileColumn), 0, 0);

        tiles = new List<List<Tile>>();
        tileRowCount = 0;
        for (int i = 0; i < numTileColumn; i++) {
            tiles.Add(new List<Tile>());
        }
        tileRowObjs = new Dictionary<int, Transform>();

        if (isStartGenerate) {
            // The coin countdown restarts only for level 0 or a continue, so between other levels
            // it carries over.
            if (level.id == 0 || isContinue) {
                RandomCoinRowCount();
            }
            StartGenerate();
        }
    }

    public void FinishedLevel() {
        // A stop by string name only ends coroutines that were started by name, as StartGenerate
        // does.
        StopCoroutine("GenerateRowRoutine");
    }

    public void GenerateOneRow(TileInfo.Color color) {
        GenerateRow(color);
    }

    public int GetNumBlockTile() {
        int num = 0;
        foreach (var item in tiles) {
            num += item.Count;
        }
        return num;
    }

    void StartGenerate() {
        StartCoroutine("GenerateRowRoutine");
    }

    public void StopGenerate() {
        StopCoroutine("GenerateRowRoutine");
    }

    void OnGameStateChanged(GameState lastState, GameState nextState) {
        if (nextState == GameState.Playing) {

        }
        else if (nextState == GameState.End) {
            StopGenerate();
        }
    }

    IEnumerator GenerateRowRoutine() {
        // Distance the board still has to move before the next row spawns. Rows come every HEIGHT
        // / tileDropSpeed seconds, for example 0.5 s when that ratio is 100 / 200.
        float distanceToNextRow = TileInfo.HEIGHT;
        while (true) {
            yield return new WaitForEndOfFrame();
            // While paused, frozen or out of budget, no distance is used up, so a pause does not
            // lead to a burst of rows afterwards.
            if (InGameController.isPause || InGameController.isFreeze || numTileSpawn <= 0) {
                continue;
            }
            distanceToNextRow -= tileDropSpeed * Time.deltaTime;
            if (distanceToNextRow < 0) {
                GenerateRow(TileInfo.Color.None);
                numTileSpawn--;
                // Reset to a full height rather than adding one, so any overshoot below zero is
                // dropped.
                distanceToNextRow = TileInfo.HEIGHT;
            }
        }
    }

    /// <summary>
    /// A customColor other than None gives every tile in the row that colour and calls
    /// SetTargetPosition on the row object.
    /// </summary>
    void GenerateRow(TileInfo.Color customColor = TileInfo.Color.None) {
        List<TileInfo> adjacentTiles = new List<TileInfo>();
        Transform tileRowObj = ObjectPoolController.GetTileRow();
        TileRowObj tileRow = tileRowObj.GetComponent<TileRowObj>();
        tileRow.speed = tileDropSpeed;
        if (customColor != TileInfo.Color.None) {
            tileRow.SetTargetPosition(TileInfo.HEIGHT);
        }
        for (int i = 0; i < numTileColumn; i++) {
            // A slot is added to every column first, so GetAdjacentTiles can find this row's
            // entries by row ID. Entries to the right still have a null tileInfo and are skipped.
            tiles[i].Add(new Tile(tileRowCount));
        }

        // Pre-decrement: the coin goes on the row where the countdown reaches exactly zero, and
        // the countdown is then randomised again.
        bool hasCoin = --coinRowCount == 0;
        int coinColumn = -1;
        if (hasCoin) {
            RandomCoinRowCount();
            coinColumn = Random.Range(0, numTileColumn);
        }

        for (int c = 0; c < numTileColumn; c++) {
            TileInfo tileInfo = null;
            int lastTileIndex = tiles[c].Count - 1;
            adjacentTiles = GetAdjacentTiles(c, lastTileIndex);
            // Empty only when the column holds no other tile and the left neighbour is missing,
            // for example column 0 of the first row.
            if (adjacentTiles.Count == 0) {
                tileInfo = new TileInfo(primaryTileInitialDifficulty);
                if (customColor != TileInfo.Color.None) {
                    tileInfo.color = customColor;
                }
                Transform newTileObj = CreateTileObj(tileInfo.color, tileRowObj, rowTileStartPos + new Vector3(c * TileInfo.WIDTH, 0), c == coinColumn);
                tileInfo.transform = newTileObj;
                tiles[c][lastTileIndex].tileInfo = tileInfo;
            }
            else {
                // rnd is drawn from 0 to the neighbour count, while cumSum adds up probabilities.
                // A neighbour's colour is copied only when rnd falls below the running sum;
                // otherwise tileInfo stays null and the fallback below applies. Example:
                // probabilities 0.6 and 0.3 give an rnd in [0, 2). An rnd of 0.5 copies the first
                // colour, 0.7 copies the second, and 0.9 or more reaches the fallback.
                float sum = adjacentTiles.Count;
                float rnd = Random.Range(0.0f, sum);
                float cumSum = 0;
                for (int i = 0; i < adjacentTiles.Count; i++) {

                    cumSum += adjacentTiles[i].probability;
                    if (cumSum > rnd) {
                        // The copy loses primaryTileDifficulty of probability, so a run of one
                        // colour becomes less likely to continue as it grows.
                        tileInfo = new TileInfo(adjacentTiles[i].color, adjacentTiles[i].probability - primaryTileDifficulty);
                        break;
                    }
                }

                // The most probable neighbour is passed to CreateTileExcludeColor for the fallback
                // tile.
                TileInfo topTileInfo = adjacentTiles.OrderByDescending(x => x.probability).First();
                if (tileInfo == null) {
                    tileInfo = TileInfo.CreateTileExcludeColor(topTileInfo.color, primaryTileInitialDifficulty);
                }
                // Chance per tile, from 0 to 1, of a random secondary colour. A custom colour is
                // applied afterwards, so it always wins.
                if (Random.value < secondaryTileDifficulty) {
                    tileInfo.color = TileInfo.GetRandomSecondaryColor();
                }
                if (customColor != TileInfo.Color.None) {
                    tileInfo.color = customColor;
                }
                Transform newTileObj = CreateTileObj(tileInfo.color, tileRowObj, rowTileStartPos + new Vector3(c * TileInfo.WIDTH, 0), c == coinColumn);
                tileInfo.transform = newTileObj;
                tiles[c][lastTileIndex].tileInfo = tileInfo;
            }
        }

        // Places the row one tile height above the newest row, whose entry it reads at
        // tileRowCount - 1, or at the start position for the first row.
        tileRowObj.position = tileRowObjs.Count == 0 ? tileRowStartPos : tileRowObjs[tileRowCount - 1].position + new Vector3(0, TileInfo.HEIGHT);
        tileRowObj.name = "Row " + tileRowCount;
        tileRowObjs.Add(tileRowCount, tileRowObj);
        tileRowObj.parent = tileParent;
        tileRowCount++;
    }

    Transform CreateTileObj(TileInfo.Color color, Transform parent, Vector3 localPos, bool hasCoin = false) {
        Transform tileObj = ObjectPoolController.GetTile();
        // Pooled tiles are reused, so colour and coin state are set on every fetch.
        tileObj.GetComponent<BlockTileObj>().Reset(color, hasCoin);
        tileObj.parent = parent;
        // Set after parenting, so the position is relative to the row object.
        tileObj.localPosition = localPos;
        return tileObj;
    }

    void PrintTiles() {
        string log = string.Empty;
        foreach (var item in tiles) {
            foreach (var tile in item) {
                log += tile.tileInfo.color + " " + tile.tileInfo.probability + " ";
            }
            log += "\n";
        }
        Debug.Log(log);
    }

    List<TileInfo> GetAdjacentTiles(int x, int y) {
        List<TileInfo> tileInfos = new List<TileInfo>();
        // Same-column neighbours: index y + 1 is the tile above and y - 1 the tile below.
        if (y < tiles[x].Count - 1 && tiles[x][y + 1] != null) {
            tileInfos.Add(tiles[x][y + 1].tileInfo);
        }
        if (y > 0 && tiles[x][y - 1] != null) {
            tileInfos.Add(tiles[x][y - 1].tileInfo);
        }

        // Side neighbours are matched by row ID rather than by index, since columns differ in
        // length.
        int rowID = tiles[x][y].rowID;
        TileInfo neighbourInfo;
        if (x > 0) {
            var neighbour = tiles[x - 1].Find(p => p.rowID == rowID);
            neighbourInfo = neighbour.tileInfo;
            if (neighbourInfo != null) {
                tileInfos.Add(neighbourInfo);
            }
        }
        if (x < numTileColumn - 1) {
            var neighbour = tiles[x + 1].Find(p => p.rowID == rowID);
            neighbourInfo = neighbour.tileInfo;
            if (neighbourInfo != null) {
                tileInfos.Add(neighbourInfo);
            }

        }
        return tileInfos;
    }

    Transform GetTileRowObj(int rowID) {
        // An unknown ID comes from a tile pushed below the lowest row. The loop walks up to the
        // nearest existing row and places the new row offset heights below it. Example: if rows 5
        // and up exist and ID 3 is requested, offset reaches 2 and row 3 sits two heights under
        // row 5.
        if (tileRowObjs.ContainsKey(rowID)) {
            return tileRowObjs[rowID];
        }
        else {
            int offset = 0;
            while (!tileRowObjs.ContainsKey(rowID + offset)) {
                offset++;
            }
            Transform tileRowObj = ObjectPoolController.GetTileRow();
            tileRowObj.GetComponent<TileRowObj>().speed = tileDropSpeed;
            tileRowObj.position = tileRowObjs[rowID + offset].position - new Vector3(0, offset * TileInfo.HEIGHT, 0);
            tileRowObj.name = "Row " + rowID;
            tileRowObjs.Add(rowID, tileRowObj);
            tileRowObj.parent = tileParent;
            return tileRowObj;
        }
    }

    void AddTileToBottom(int column, TileInfo.Color color, Vector3 globalSpawnPos) {
        // Probability 0 gives a pushed tile no weight in GenerateRow's neighbour pick.
        TileInfo tileInfo = new TileInfo(color, 0);
        // Needs a non-empty column, which MatchTiles checks first. The new entry gets a row ID one
        // below the current bottom tile and becomes the lowest tile.
        tiles[column].Insert(0, new Tile(tiles[column][0].rowID - 1));

        Transform tileRowObj = GetTileRowObj(tiles[column][0].rowID);
        Transform newTileObj = CreateTileObj(tileInfo.color, tileRowObj, tileRowObj.InverseTransformPoint(globalSpawnPos));
        tileInfo.transform = newTileObj;
        // The tile starts at the launch point, converted into the row's local space, and flies to
        // its column slot at the row's base.
        newTileObj.GetComponent<BlockTileObj>().FlyTo(tileFlyTime, rowTileStartPos + new Vector3(column * TileInfo.WIDTH, 0), null);
        tiles[column][0].tileInfo = tileInfo;
    }

    void BreakTile(int column, TileInfo.Color color, Vector3 globalSpawnPos, GameObject tileToBreak) {
        // Called before the bottom tile is removed, so tiles[column][0] is still the tile being
        // broken and gives the row to check.
        Transform tileRowObj = GetTileRowObj(tiles[column][0].rowID);
        Transform flyingTile = CreateTileObj(color, tileRowObj, tileRowObj.InverseTransformPoint(globalSpawnPos));
        // FlyTo is given the tile to break and returns the flight time. The row is checked half a
        // second after landing.
        float flyTime = flyingTile.GetComponent<BlockTileObj>().FlyTo(tileFlyTime, rowTileStartPos + new Vector3(column * TileInfo.WIDTH, 0), tileToBreak);
        StartCoroutine(CheckDeleteRowRoutine(tiles[column][0].rowID, flyTime + 0.5f));
    }

    /// <summary>
    /// inputTiles needs an entry for each column. Each launched tile is compared with the column's
    /// current bottom tile. After the first miss, canMatch stays false, so later tiles in that
    /// column break only in fever mode or as Rainbow.
    /// </summary>
    public void MatchTiles(List<TileColumnObj> inputTiles, out int numTile, out int numRottenTile, out int numFail, out Dictionary<TileInfo.Color, int> destroyedColorTileDict) {
        int i;
        bool canMatch;
        numFail = numRottenTile = numTile = 0;
        destroyedColorTileDict = new Dictionary<TileInfo.Color, int>();
        for (i = 0; i < numTileColumn; i++) {
            // An early return keeps the counts gathered so far but skips the numMixBlock tally at
            // the end.
            if (i >= tiles.Count) {
                return;
            }
            if (tiles[i] == null) {
                return;
            }
            if (tiles[i].Count == 0) {
                continue;
            }

            canMatch = true;
            foreach (var tile in inputTiles[i].tileList) {
                // Empty or hidden launch slots only get cleared.
                if (tile.color == TileInfo.Color.None || !tile.gameObject.activeSelf) {
                    tile.SetColor(TileInfo.Color.None);
                }
                else if (tiles[i].Count == 0) {
                    tile.SetColor(TileInfo.Color.None);
                }
                else {
                    if ((canMatch && tile.color == tiles[i][0].tileInfo.color) || InGameController.isFever || tile.color == TileInfo.Color.Rainbow) {
                        // Rotten tiles still break, but they are counted separately and stay out
                        // of the colour tally.
                        if (tiles[i][0].tileInfo.transform.GetComponent<BlockTileObj>().isRotten) {
                            numRottenTile++;
                        }
                        else {
                            numTile++;
                            if (!destroyedColorTileDict.ContainsKey(tile.color)) {
                                destroyedColorTileDict.Add(tile.color, 0);
                            }
                            destroyedColorTileDict[tile.color]++;
                        }
                        // BreakTile has to run before RemoveAt, because it reads tiles[i][0].
                        BreakTile(i, tiles[i][0].tileInfo.color, tile.transform.position, tiles[i][0].tileInfo.transform.gameObject);
                        tiles[i].RemoveAt(0);
                    }
                    else {
                        canMatch = false;
                        // A miss pushes the launched colour under the column, so it becomes the
                        // bottom tile for the rest of this loop.
                        AddTileToBottom(i, tile.color, tile.transform.position);
                        numFail++;
                    }
                    tile.SetColor(TileInfo.Color.None);
                }
            }
        }

        // The tally is keyed by the launched tile's colour. Only secondary colours add to
        // GameData.numMixBlock.
        foreach (var item in destroyedColorTileDict) {
            if (TileInfo.IsSecondaryColor(item.Key)) {
                GameData.numMixBlock += item.Value;
            }
        }
    }

    void RandomCoinRowCount() {
        coinRowCount = Random.Range(6, 11);
    }

    /// <summary>
    /// Counts down the flight time only while the game is not paused. It then returns the row to
    /// the pool only if the row has no children left and is still registered.
    /// </summary>
    IEnumerator CheckDeleteRowRoutine(int rowID, float flyTime) {
        Debug.Log("CheckDeleteRowRoutine " + rowID);
        // Fetched before the wait. GetTileRowObj creates the row if it is missing.
        Transform tileRowObj = GetTileRowObj(rowID);
        while (flyTime > 0) {
            yield return 0;
            if (InGameController.isPause) {
                continue;
            }
            flyTime -= Time.deltaTime;
        }

        // Yielding an int waits one more frame before the check.
        yield return 5;
        if (tileRowObj && tileRowObj.childCount == 0 && tileRowObjs.ContainsKey(rowID)) {
            Debug.Log("Delete Row " + rowID);
            ObjectPoolController.Destroy(tileRowObj);
            tileRowObjs.Remove(rowID);
        }
        else {
            Debug.Log("Delete Row Fail " + rowID + " " + tileRowObj + " " + tileRowObj.childCount + " " + tileRowObjs.ContainsKey(rowID));
        }
    }
}
