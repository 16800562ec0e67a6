/*
 * Drives a truck in each Update from the shared controls. Accelerating sets forward or reverse
 * drive by the gear, speed grows by acceleration × deltaTime within ±maxSpeed, and braking pulls
 * it toward zero. Tilt or the left and right buttons turn the heading in proportion to speed /
 * maxSpeed, and the velocity follows that heading.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	public float motorInput; // 1 = forward, -1 = reverse, 0 = no drive //
	public float maxSpeed = 20.0f;
	public float acceleration = 5.0f;
	public float brakeForce = 15.0f;
	public float turnSpeed = 1.0f;
	private float speed;
	private float heading;
	private controls objControls;
	private SteeringControl objSteering;
	private Rigidbody rbCar;

	void Start () {
		objControls = GameObject.Find("controlsUI").GetComponent<controls>();
		objSteering = objControls.trSteering.GetComponent<SteeringControl>();
		rbCar = GetComponent<Rigidbody>();
	}

	void Update () {
		float dt = Time.deltaTime;
		if(objControls.isAccelerate)
			motorInput = controls.isGearFwd ? 1 : -1;
		speed = System.Math.Clamp(speed + motorInput * acceleration * dt, -maxSpeed, maxSpeed);
		if(objControls.isBrake)
			speed = (speed > 0) ? System.Math.Max(speed - brakeForce * dt, 0) : System.Math.Min(speed + brakeForce * dt, 0);
		float steer = 0;
		if(objControls.trSteering.gameObject.activeSelf)
			steer = objSteering.steering;
		else if(objControls.isTurnLeft)
			steer = -1;
		else if(objControls.isTurnRight)
			steer = 1;
		heading += steer * turnSpeed * (speed / maxSpeed) * dt;
		rbCar.velocity = new Vector3((float)System.Math.Sin(heading), 0, (float)System.Math.Cos(heading)) * speed;
	}
}
