using UnityEngine;

public class GameColor : MonoBehaviour {
	private TileInfo.Color color;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Debug control: each press of A moves to the next primary, starting from the enum's zero
		// value, and logs it.
		if (Input.GetKeyDown (KeyCode.A)) {
			color = TileInfo.GetNextPrimaryColor(color);
			Debug.Log (color);
		}
	}
}
