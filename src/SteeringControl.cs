using UnityEngine;

public class SteeringControl : MonoBehaviour {
	private float centreTilt;
	private controls objControls;

	void Awake () {
		objControls = GameObject.Find("controlsUI").GetComponent<controls>();
	}

	// take the present tilt as the centre //
	public void InitializeSteering () {
		centreTilt = Input.acceleration.x;
	}

	// -1 = full left, 1 = full right //
	public float steering {
		get { return System.Math.Clamp((Input.acceleration.x - centreTilt) * objControls.steeringSensitivityValue, -1f, 1f); }
	}
}
