/*
 * Drives the visual effects: a tap sound and tap effect at every left-click or touch position,
 * pooled tile effects, and the fever overlay. Start builds a lookup from type to tile effect and
 * lays out a row of fever fly bases across the screen width, handing each base to one of the fever
 * pools. PlayFeverEffect and StopFeverEffect fade the cover and start or stop every pool together,
 * and pressing the A key also triggers the fever effect.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EffectController : MonoBehaviour {

    public static EffectController instance;

    public Camera mainCamera;

    public EffectObj_Tile[] tileEffects;
    public EffectObj_Tap tapEffect;
    public List<EffectObj_Fever_Pool> feverEffectPools;
    public Transform feverEffectBaseParent;

    public SpriteRenderer feverCover;

    Dictionary<EffectObj_Tile.Type, EffectObj_Tile> tileEffectDict;

    // Use this for initialization
    void Start ()
    {
        instance = this;
        tileEffectDict = new Dictionary<EffectObj_Tile.Type, EffectObj_Tile>();
        foreach(EffectObj_Tile tile in tileEffects)
        {
            // Dictionary.Add throws on a repeated key, so each entry in tileEffects needs its own
            // type.
            tileEffectDict.Add(tile.type, tile);
        }
        InitFeverBase();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            AudioController.PlaySFX(AudioController.SFXType.Tap);
            tapEffect.Play(mainCamera.ScreenToWorldPoint(Input.mousePosition));
        }
        if(Input.GetKeyDown(KeyCode.A))
        {
            PlayFeverEffect();
        }
	}

    public void PlayTileEffect(Vector3 pos, TileInfo.Color color, EffectObj_Tile.Type type = EffectObj_Tile.Type.Length)
    {
        if (type == EffectObj_Tile.Type.Length)
            type = (EffectObj_Tile.Type)Random.Range(0, 1);

        EffectObj_Tile effect = ObjectPoolController.GetTileEffect1().GetComponent<EffectObj_Tile>();
        effect.Play(pos, color);
    }

    public void PlayFeverEffect()
    {
        feverCover.DOFade(0.8627451f, 0.5f);

        foreach(EffectObj_Fever_Pool feverPool in feverEffectPools)
        {
            feverPool.StartFever();
        }
    }

    public void StopFeverEffect()
    {
        feverCover.DOFade(0, 0.5f);

        foreach (EffectObj_Fever_Pool feverPool in feverEffectPools)
        {
            feverPool.StopFever();
        }
    }

    void InitFeverBase()
    {
        // Bases are 150 units apart and symmetric around x = 0; for a screenWidth of 640, max is
        // 320 / 150 = 2, which gives five bases at x = -300, -150, 0, 150, 300, all at y = -568.
        int max = (int)Helper.screenWidth/2 / 150;
        Vector3 pos = new Vector3(0, -568, 0);
        List<EffectObj_Fever_Pool> availablePools = new List<EffectObj_Fever_Pool>();
        for (int x = -max; x <= max; x++)
        {
            GameObject go = new GameObject("FeverBase"+x);
            go.transform.parent = feverEffectBaseParent;
            pos.x = x*150;
            go.transform.localPosition = pos;
            EffectObj_Fever_FlyBase flyBase = go.AddComponent<EffectObj_Fever_FlyBase>();
            flyBase.id = x;
            flyBase.color = TileInfo.GetRandomColor();
            
            // A pool qualifies if it is empty or if its last base is at least three steps to the
            // left, so no pool gets neighbouring bases; only the bases at x-1 and x-2 can rule a
            // pool out, so three or more pools always leave a candidate.
            availablePools = feverEffectPools.FindAll(pool => pool.flyBases.Count == 0 || x - pool.flyBases[pool.flyBases.Count-1].id > 2);
            availablePools[Random.Range(0, availablePools.Count)].flyBases.Add(flyBase);
        }
    }
}
