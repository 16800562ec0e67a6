using UnityEngine;

public class UpDownObject : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Moves between the starting position and z = -79 over 3 s, reversing at each end forever.
		iTween.MoveTo(gameObject,iTween.Hash("z",-79,"Time",3.0,"easetype",iTween.EaseType.linear,"looptype",iTween.LoopType.pingPong));
	}
	// Update is called once per frame
	void Update () {
		
	}
}
