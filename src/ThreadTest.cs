using UnityEngine;
using System.Threading;

public class ThreadTest:MonoBehaviour, IInputCallback
{
	bool isDetect;
	Thread qrThread;

	int count = 0;

	void Start()
	{
		// A background thread writes count without locking while OnGUI reads it on the main thread, so
		// the shown count can lag.
		qrThread = new Thread(CountTime);

		qrThread.Start();
	}

	void OnDestroy()
	{
		// Without stopping it, the endless loop would keep running after this object is gone.
		qrThread.Abort ();
	}

	void CountTime()
	{
		while(true)
		{
			count++;
			// A 5 ms sleep means about 200 increments a second at most, and often fewer since the
			// sleep can run longer.
			Thread.Sleep(5);
		}
	}

	void Update()
	{
	}

	void OnGUI()
	{
		GUILayout.TextField(count.ToString());
	}

	#region IInputCallback implementation

	public void OnTileObjTouched (PaletteTileObj tileObj)
	{
		
	}

	public void OnTileDragFinished ()
	{
		
	}

	public void OnDoubleTapped ()
	{
	}

	public void OnColorCircleTouched (Vector2 position)
	{
	}

	public void OnPressHeld (Vector2 position)
	{
	}

	public void OnPressHolding (Vector2 position)
	{
	}

	public void OnPressHoldFinished (Vector2 position)
	{
	}

	#endregion
}
