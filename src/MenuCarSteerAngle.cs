/*
 * Animates the wheels of a car on the menu screen. All four wheel meshes spin about x by a fixed
 * step each frame, and the front pair steers toward plus or minus 25 degrees while the car's yaw
 * changes. Yaw is compared against a sample refreshed every 0.2 seconds, so a turn is detected
 * from the change since the last sample.
 */
using UnityEngine;

public class MenuCarSteerAngle : MonoBehaviour {

	GameObject fw1, fw2, rw1, rw2;

	WheelCollider frontWheel1, frontWheel2, rearWheel1, rearWheel2;

	// Whether the next turn right or left restarts the steer angle from 0
	bool restartRightSteer = true, restartLeftSteer = true;

	private float sampleTimer = 0.0f;
	private float lastRotation;
	private float wheelAngle = 0f;
	private float wheelXAngle = 0f;

	// Use this for initialization
	void Start () {
		fw1 = GameObject.Find ("wheel_front_left");
		fw2 = GameObject.Find ("wheel_front_right");
		rw1 = GameObject.Find ("wheel_back_left");
		rw2 = GameObject.Find ("wheel_back_right");

		frontWheel1 = GameObject.Find ("fl_col").GetComponent<WheelCollider>();
		frontWheel2 = GameObject.Find ("fr_col").GetComponent<WheelCollider>();
		rearWheel1 = GameObject.Find ("bl_col").GetComponent<WheelCollider>();
		rearWheel2 = GameObject.Find ("br_col").GetComponent<WheelCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		sampleTimer -= Time.deltaTime;
		// Spins by 5.6 degrees per frame, so the spin speed follows the frame rate.
		wheelXAngle += 5.6f;
		
		if (sampleTimer < 0) {
			sampleTimer = 0.2f; 
			lastRotation = transform.rotation.eulerAngles.y;  
		}
		
		// More than 1 degree of yaw change since the sample counts as a turn. A change of
		// direction restarts the steer angle at 0, and it then grows by 20 degrees per second
		// until it passes 25.
		if (Mathf.DeltaAngle(lastRotation, transform.rotation.eulerAngles.y) > 1) {
			restartLeftSteer = true;
			if(restartRightSteer){
				restartRightSteer = false;
				wheelAngle = 0;
			}
			
			if(wheelAngle < 25){
				wheelAngle += Time.deltaTime * 20;
			}

		} else if (Mathf.DeltaAngle(lastRotation, transform.rotation.eulerAngles.y) < -1) {
			restartRightSteer = true;
			
			if(restartLeftSteer){
				restartLeftSteer = false;
				wheelAngle = 0;
			}
			
			if(wheelAngle > -25){
				wheelAngle += -Time.deltaTime * 20;
			}
			
		} else if(wheelAngle > 0) {
			wheelAngle -= Time.deltaTime * 20;
		}else {
			wheelAngle += Time.deltaTime * 20;
		}
		
		fw1.transform.localRotation = Quaternion.Euler (wheelXAngle, wheelAngle, 0);
		fw2.transform.localRotation = Quaternion.Euler (wheelXAngle,wheelAngle, 0);
		rw1.transform.localRotation = Quaternion.Euler (wheelXAngle, 0, 0);
		rw2.transform.localRotation = Quaternion.Euler (wheelXAngle, 0, 0);
	}
}
