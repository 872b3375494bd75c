/*
 * Runs a circle's grow animation, either as a quick pop-in followed by a slow expansion or as an
 * immediate snap to full size.
 */
using UnityEngine;
using DG.Tweening;

public class BGCircleObj : MonoBehaviour{
	public TileInfo.Color color;
	public SpriteRenderer spriteRenderer;

	public BGCircleObj(){
	}

	// Use this for initialization
	void Start(){
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	public void StartColorTween(Vector2 position, bool isSnapped = false){
		// Killing running tweens first keeps a pending second stage from an earlier call from
		// overriding this restart.
		transform.DOKill();
		transform.position = position;
		if(!isSnapped){
			transform.localScale = Vector3.zero;
			transform.DOScale(Vector3.one, 0.1F).SetEase(Ease.Linear).OnComplete(ColorTweenSecondStage);
		}else{
			transform.localScale = new Vector3(30, 30, 1);
		}
	}
	
	void ColorTweenSecondStage(){
		transform.DOScale(new Vector3(30, 30, 1), 1.5F);
	}
}
