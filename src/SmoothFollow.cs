using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public static Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float damping = 3.0f;

	// ease toward a point behind and above the target //
	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, target.position + new Vector3(0, height, -distance), damping * Time.deltaTime);
	}
}
