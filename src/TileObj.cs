/*
 * Base tile with a colour whose setter swaps the tile and shadow sprites to match. SetColor
 * applies a new colour on top of the current one: Rainbow starts a looping tint cycle, and two
 * real colours mix into a secondary colour when mixing is allowed. Leaving Rainbow first stops the
 * cycle and clears the tint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class TileObj : MonoBehaviour
{
	public SpriteRenderer shadow;

	private SpriteRenderer spriteRenderer;

	private TileInfo.Color _color =  TileInfo.Color.None;
	/// <summary>
	/// The setter loads the renderer on first use, so colour can be set before Start runs, and
	/// resets the tint to white.
	/// </summary>
	public TileInfo.Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;

			if(!spriteRenderer)
			{
				spriteRenderer = GetComponent<SpriteRenderer>();
			}
				
			spriteRenderer.color = Color.white;
			spriteRenderer.sprite = TileInfo.GetColorSprite(color);
			shadow.sprite = TileInfo.GetColorShadowSprite(color);
		}
	}

	protected void Start()
	{
		if(!spriteRenderer)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	public void Reset(TileInfo.Color color = TileInfo.Color.None)
	{
		this.color = color;
	}

	public void SetColor(TileInfo.Color color)
	{
		// Rainbow shows the None sprite tinted by the flash coroutine. _color is written directly
		// so the setter does not overwrite that sprite. A tile already Rainbow is left as it is.
		if (color == TileInfo.Color.Rainbow) 
		{
			if (_color != TileInfo.Color.Rainbow) 
			{
				this.color = TileInfo.Color.None;
				_color = color;
				StartCoroutine("FlashRainbowRoutine");
			}
			return;
		}

		// Leaving Rainbow stops the cycle and its tweens before the new sprite is set.
		if(this.color == TileInfo.Color.Rainbow)
		{
			FinishFlash();
		}

		// mix color
		if (this.color != TileInfo.Color.None 
			&& color != TileInfo.Color.None
			&& this.color != TileInfo.Color.Rainbow) 
		{
			// With mixing off, a coloured tile keeps its colour when another is applied.
			if(InGameController.canMixColor)
				color = Helper.GetSecondaryColor(this.color, color);
			else
				color = this.color;
		}

		this.color = color;
	}

	void FinishFlash()
	{
		StopCoroutine("FlashRainbowRoutine");
		spriteRenderer.DOKill(false);
		spriteRenderer.color = Color.white;
	}

	/// <summary>
	/// Each loop tweens red, blue and yellow for 0.8 seconds each, repeating every 2.4 seconds,
	/// until stopped by FinishFlash.
	/// </summary>
	IEnumerator FlashRainbowRoutine()
	{
		var redColor = Helper.GetTileColorValue(TileInfo.Color.Red);
		var blueColor = Helper.GetTileColorValue(TileInfo.Color.Blue);
		var yellowColor = Helper.GetTileColorValue(TileInfo.Color.Yellow);
		float time = 0.8f;
		while(true)
		{
			// Ends the loop if the renderer is gone.
			if(spriteRenderer == null)
			{
				yield return null;
				yield break;
			}

			spriteRenderer.DOColor(redColor, time);
			spriteRenderer.DOColor(blueColor, time).SetDelay(time);
			spriteRenderer.DOColor(yellowColor, time).SetDelay(time*2);

			yield return new WaitForSeconds(time*3);
		}
	}
}
