/*
 * Drives one block tile: its colour, an optional coin, and a flight up the board that ends by
 * breaking a target tile or with a shake. FlyTo starts the flight and records the target and
 * remaining time. FixedUpdate then watches each physics step until the tile rises past the break
 * height. Reset and SetCoin keep the coin in step with the wanted state, taking it from and
 * returning it to ObjectPoolController.
 */
using UnityEngine;

using DG.Tweening;

public class BlockTileObj : TileObj
{
	/// <summary>
	/// True while a coin transform is parented to this tile, through Unity's object-to-bool check.
	/// </summary>
	public bool hasCoin 
	{
		get
		{
			return tileCoin;
		}
	}

	void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Set by FlyTo when no tile to break is given; cleared again by Reset.
	/// </summary>
	public bool isRotten = false;

	public void Reset(TileInfo.Color color = TileInfo.Color.None, bool hasCoin = false)
	{
		base.Reset(color);
		isRotten = false;

		// The coin is released only when one exists and none is wanted; a coin already held is kept.
		if(tileCoin && !hasCoin) 
		{
			ObjectPoolController.Destroy(tileCoin);
			tileCoin = null;
		}
		else if(hasCoin && !tileCoin)
		{
			SetCoin();
		}
	}

	/// <summary>
	/// Takes a pooled coin and centres it on this tile, so it moves and scales with the tile.
	/// </summary>
	public void SetCoin()
	{
		tileCoin = ObjectPoolController.GetTileCoin();
		tileCoin.SetParent(transform);
		tileCoin.localPosition = Vector3.zero;
	}

	float flyTime = 0;
	Vector3 flyLocalPos = new Vector3();
	GameObject tileToBreak;
	Transform tileFlyParticle;
	Transform tileCoin;

	void FixedUpdate()
	{
		// A positive flyTime marks a flight in progress; zeroing it on a break stops the same
		// break from firing twice.
		if(flyTime > 0)
		{
			flyTime -= Time.fixedDeltaTime;
			// The break fires once the tile's local y passes minus half a tile height, and only
			// when a target tile was given.
			if(transform.localPosition.y > -TileInfo.HALF_HEIGHT 
				&& tileToBreak)
			{
				AudioController.PlaySFX(AudioController.SFXType.Explode);
				DestroyTileFlyParticle();
				flyTime = 0;
				EffectController.instance.PlayTileEffect(tileToBreak.transform.position, color, EffectObj_Tile.Type.Length);
				transform.DOScale(new Vector3(0, 0, 1), .5f);
				ObjectPoolController.DestroyAfter(gameObject, .5f);
				tileToBreak.transform.DOScale(new Vector3(0, 0, 1), .5f);
				ObjectPoolController.DestroyAfter(tileToBreak, .5f);

				// tile stealing coin
				if(tileToBreak.GetComponent<BlockTileObj>().hasCoin)
				{
					InGameController.instance.AddCoin();
				}
			}
		}
	}

	public float FlyTo(float flyTime, Vector3 localPos, GameObject tileToBreak = null)
	{
		flyLocalPos = localPos;

		// Flight time scales with distance: a tile at local y of minus half SCREEN_HEIGHT flies
		// for half the given time.
		flyTime *= -transform.localPosition.y/Helper.SCREEN_HEIGHT;
		tileFlyParticle = ObjectPoolController.GetEffectTileFlyParticle();
		tileFlyParticle.parent = transform;
		tileFlyParticle.localPosition = Vector3.zero;
		tileFlyParticle.GetComponent<ParticleSystem>().startColor = Helper.GetTileColorValue(color);
		tileFlyParticle.GetComponent<ParticleSystem>().Play();

		if(tileToBreak)
		{
			transform.DOLocalMoveY(0, flyTime);
		}
		else
		{
			transform.DOLocalMoveY(0, flyTime);
			// With no target, the failure shake starts at 70% of the flight, before the move ends.
			Invoke("OnFlyToFinished", flyTime * .7f);
		}

		this.flyTime = flyTime;
		this.tileToBreak = tileToBreak;

		if(!tileToBreak)
		{
			isRotten = true;
		}

		return flyTime;
	}

	public void OnFlyToFinished()
	{
		DestroyTileFlyParticle();

		AudioController.PlaySFX(AudioController.SFXType.Wrong);
		// The tile shakes for half a second, then snaps to local y 0 with a zero-length tween.
		transform.DOShakePosition(.5f, new Vector3(15, 15), 20, 90, false).OnComplete( () => 
			{
				transform.DOLocalMoveY(0, 0);
			});
	}

	/// <summary>
	/// Stops emission and detaches the particle so it stays in place, then pools it after 2 seconds
	/// so live particles can fade.
	/// </summary>
	void DestroyTileFlyParticle()
	{
		tileFlyParticle.GetComponent<ParticleSystem>().Stop();
		tileFlyParticle.parent = null;
		ObjectPoolController.DestroyAfter(tileFlyParticle.gameObject, 2);
	}
}
