/*
 * Keeps reusable pools of tiles, tile rows, coins and effect objects so gameplay can recycle them
 * instead of instantiating and destroying them each time. Each static Get method forwards to the
 * single instance, which scans its list for an inactive object, reactivates it and returns it, or
 * otherwise instantiates the matching prefab and adds it to the list. The static Destroy overloads
 * hand an object back by killing its DOTween tweens, reparenting it under this controller, parking
 * it far away and deactivating it. DestroyAfter does the same after a delay. Awake must run before
 * any static call, and the pools exist only once Start has run.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Controller để tạo ra các hòm,
/// từ đó sẽ hạn chế tối đa việc phải destroy object sau mỗi lần chạy
/// </summary>
public class ObjectPoolController : MonoBehaviour
{
    [SerializeField]
    public GameObject tilePrefab, tileRowPrefab, tileEffect1Prefab, tileCoinPrefab, effectFeverBarPrefab, effectTileFlyParticlePrefab;

    /// <summary>
    /// Set in Awake and used by every static method, so the scene needs exactly one controller; if
    /// several wake, the last one wins.
    /// </summary>
    static ObjectPoolController instance;
    private Transform mTransform;
    private List<GameObject> tilePoolList;
    private List<GameObject> tileRowPoolList;
    private List<GameObject> tileEffect1List;
    private List<GameObject> tileCoinList;
    private List<GameObject> effectFeverBarList;
    private List<GameObject> effectTileFlyParticleList;
    /// <summary>
    /// Parking spot for returned objects, far from the origin so they stay out of the way while
    /// inactive.
    /// </summary>
    private Vector3 dummyPosition = new Vector3(3000, 3000, 3000);

    void Awake() {
        instance = this;
    }

    void Start() {
        // The lists are created here, so Get calls require this Start to have run first.
        tilePoolList = new List<GameObject>();
        tileRowPoolList = new List<GameObject>();
        tileEffect1List = new List<GameObject>();
        effectFeverBarList = new List<GameObject>();
        effectTileFlyParticleList = new List<GameObject>();
        tileCoinList = new List<GameObject>();
        mTransform = this.transform;
    }

    public static Transform GetTile() {
        return instance._GetTile();
    }


    Transform _GetTile() {
        // A pooled object counts as free exactly when it is inactive, which Destroy ensures. The
        // first one found is reused, so the lookup cost grows with pool size.
        foreach (GameObject tile in tilePoolList) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                // Only tiles get their scale reset, so a tile that was scaled before it was
                // returned comes back at full size.
                tile.transform.localScale = Vector3.one;
                return tile.transform;
            }
        }

        // With no free tile the pool grows by one. Lists never shrink, so every object created
        // stays pooled.
        GameObject block = Instantiate(tilePrefab);

        tilePoolList.Add(block);
        return block.transform;
    }

    public static Transform GetTileRow() {
        return instance._GetTileRow();
    }

    Transform _GetTileRow() {
        foreach (GameObject tile in tileRowPoolList) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                return tile.transform;
            }
        }

        GameObject block = Instantiate(tileRowPrefab);

        tileRowPoolList.Add(block);
        return block.transform;
    }

    public static Transform GetTileEffect1() {
        return instance._GetTileEffect1();
    }

    Transform _GetTileEffect1() {
        foreach (GameObject tile in tileEffect1List) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                return tile.transform;
            }
        }

        GameObject block = Instantiate(tileEffect1Prefab);

        tileEffect1List.Add(block);
        return block.transform;
    }

    public static Transform GetEffectFeverBar() {
        return instance._GetEffectFeverBar();
    }

    Transform _GetEffectFeverBar() {
        foreach (GameObject tile in effectFeverBarList) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                return tile.transform;
            }
        }

        GameObject block = Instantiate(effectFeverBarPrefab);

        effectFeverBarList.Add(block);
        return block.transform;
    }

    public static Transform GetEffectTileFlyParticle() {
        return instance._GetEffectTileFlyParticle();
    }

    Transform _GetEffectTileFlyParticle() {
        foreach (GameObject tile in effectTileFlyParticleList) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                return tile.transform;
            }
        }

        GameObject block = Instantiate(effectTileFlyParticlePrefab);

        effectTileFlyParticleList.Add(block);
        return block.transform;
    }

    public static Transform GetTileCoin() {
        return instance._GetTileCoin();
    }

    Transform _GetTileCoin() {
        foreach (GameObject tile in tileCoinList) {
            if (!tile.activeSelf) {
                tile.SetActive(true);
                return tile.transform;
            }
        }

        GameObject block = Instantiate(tileCoinPrefab);

        tileCoinList.Add(block);
        return block.transform;
    }

    public static void Destroy(Transform obj) {
        // Kills tweens on this transform first, so a running animation cannot keep moving the
        // parked object.
        DOTween.Kill(obj);
        // Reparenting removes the object from its tile row, which lowers that row's childCount.
        // PuzzleTileGenerator checks that count to detect empty rows.
        obj.parent = instance.mTransform;
        obj.position = instance.dummyPosition;
        obj.gameObject.SetActive(false);
    }
    public static void Destroy(GameObject obj) {
        Destroy(obj.transform);
    }

    public static void DestroyAfter(GameObject obj, float delay) {
        // The coroutine runs on the pool instance, so the delay carries on even if the caller's
        // own object is destroyed.
        instance.StartCoroutine(instance.DelayDestroyRoutine(obj, delay));
    }

    IEnumerator DelayDestroyRoutine(GameObject obj, float delay) {
        // WaitForSeconds uses scaled time, so with a timeScale of 0 the object is held until time
        // resumes.
        yield return new WaitForSeconds(delay);
        Destroy(obj.transform);
    }
}
