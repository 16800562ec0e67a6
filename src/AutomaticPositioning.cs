using UnityEngine;

public class AutomaticPositioning : MonoBehaviour {
	private float baseAspect = 1.5f; // aspect of the base layout, as in carselection //

	// keep the control at the same distance from the screen's edge on any aspect //
	public void SetPos() {
		Camera camGUI = GameObject.Find("camGUI").GetComponent<Camera>();
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x * camGUI.aspect / baseAspect, pos.y, pos.z);
	}
}
