using UnityEngine;

public class hideRing : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// OnTriggerEnter is called when the Collider collider enters the trigger.
	/// </summary>
	/// <param name="collider">The other Collider involved in this collision.</param>
	void OnTriggerEnter(Collider collider)
	{
		// Only objects tagged tagplayer hide the ring, and the ring stays hidden after that.
		if(collider.tag == "tagplayer")
		{
			this.gameObject.SetActive(false);
		}
	}
	
}
