/*
 * One rising bar of the fever effect: it waits out its delay, moves up at its speed and returns to
 * the pool above twice the screen height.
 */
using UnityEngine;

public class EffectObj_Fever_FlyBar : MonoBehaviour
{
	public SpriteRenderer sprite;
	public float speed;
	public float delay;

	void Start ()
	{
	
	}
	
	void Update ()
	{
		if(delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}

		transform.Translate(0, speed * Time.deltaTime, 0);

		if(transform.localPosition.y > Helper.SCREEN_HEIGHT_2X)
		{
			ObjectPoolController.Destroy(transform);
		}
	}

	/// <summary>
	/// Sets colour, upward speed and a start delay in seconds.
	/// </summary>
	public void Init(Color color, float speed, float delay)
	{
		sprite.color = color;
		this.speed = speed;
		this.delay = delay;
	}
}
