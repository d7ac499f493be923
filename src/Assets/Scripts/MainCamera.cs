/*
 * Positions this camera relative to target in LateUpdate, after other objects have moved this
 * frame. With camera_setting 1 it sits behind the target's facing at distance and 2.5 units up;
 * with other settings it keeps its last pose. Holding the right mouse button, or free_camera
 * outside setting 1, orbits the target with mouse-driven velocities that decay, a clamped pitch
 * and scroll-wheel zoom. change_audio sets the global listener volume from a slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainCamera : MonoBehaviour {
	public int camera_setting;
	public float distance = 2f;
	public float xSpeed = 5f;
	public float ySpeed = 5f;
	public float yMinLimit = -90f;
	public float yMaxLimit = 90f;
	public float distanceMin = 4f;
	public float distanceMax =  10f;
	public Transform target;
	public float rotationYAxis;
	public float rotationXAxis;
	public float velocityX;
	public float velocityY;
	public float smoothTime = 2f;
	public float turnSpeed = 4;
	private Vector3 offset;
	private bool mouse_wheel_down;
	private Quaternion fixed_rotation;
	public bool free_camera;
	public Slider musicSlider;
	private script2 scri;
	private Vector3 cam_pos;
	public float target_y;
	public Quaternion rotation;
	private int last_cam_setting;
	void Start () {
		scri = GameObject.Find ("soldier").GetComponent (typeof(script2)) as script2;
		
		Vector3 angles = transform.eulerAngles ;
		rotationYAxis = angles.y ;
		// Pitch starts at 20 degrees regardless of the camera's own tilt; yaw keeps its current
		// heading.
		rotationXAxis = 20 ;

		if (GetComponent<Rigidbody> ()) {
			GetComponent<Rigidbody>().freezeRotation = true;			
		}
		offset = new Vector3 (target.transform.position.x ,target.transform.position.y+4,target.transform.position.z-7);
	}
	
	void LateUpdate () {
		if (camera_setting == 1) {
			third_person_update ();
		} else {
			if (Input.GetMouseButtonDown (1)) {
				// On press, adds the yaw the camera turned since target_y was stored at the last
				// release.
				rotationYAxis += transform.rotation.eulerAngles.y - target_y;
			}
			if (Input.GetMouseButtonUp (1)) {
				target_y = transform.rotation.eulerAngles.y;
		
				fixed_rotation = Quaternion.Euler (rotationXAxis, rotationYAxis, 0);
				velocityX = velocityY = 0;
					
			}
			if (target) {
				if (Input.GetMouseButton (1)) {
					// At equal speeds, Mouse X moves yaw six times as strongly as Mouse Y moves
					// pitch (1.2 against 0.2).
					velocityX = xSpeed * Input.GetAxis ("Mouse X") * 1.2f ;
					velocityY = ySpeed * Input.GetAxis ("Mouse Y") * 0.2f;
				}

				if (Input.GetMouseButton (1) || free_camera) {
					// On the first orbit frame after switching into setting 3, re-syncs the stored
					// yaw with the camera before applying mouse velocity.
					if (camera_setting == 3 && last_cam_setting != 3) {
						last_cam_setting = 3;
						rotationYAxis += transform.rotation.eulerAngles.y - target_y;
						target_y = transform.rotation.eulerAngles.y;
						fixed_rotation = Quaternion.Euler (rotationXAxis, rotationYAxis, 0);
						velocityX = xSpeed * Input.GetAxis ("Mouse X") * 1.2f ;
						velocityY = ySpeed * Input.GetAxis ("Mouse Y") * 0.2f;
					}
					rotationYAxis += velocityX ;
					rotationXAxis -= velocityY ;

					rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

					rotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);

					// Each wheel unit moves distance by 5 within its limits, e.g. 6 with a wheel
					// step of 0.1 gives 5.5.
					distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
					Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
					// Puts the camera distance behind along the orbit rotation; LookAt then aims
					// one unit above the target, replacing the rotation just set.
					Vector3 position = rotation * negDistance + target.position;

					transform.rotation = rotation;
					transform.position = position;
					transform.LookAt(target.position+ new Vector3 (0, 1, 0));



					// Lerp toward zero makes the orbit coast to a stop; with smoothTime 2 and a
					// 0.02 s frame, each frame keeps 96% of the velocity.
					velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
					velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
				} 
				// Only settings other than 3 are remembered, so the re-sync above runs once per
				// switch into setting 3.
				if (camera_setting != 3) {
					last_cam_setting = camera_setting;
				}
			}
		}
	}

	void third_person_update(){
		distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
		transform.position = target.transform.position;
		transform.rotation = Quaternion.Euler(0,rotationYAxis,0);
		// Offsets opposite the target's facing, sine of yaw on x and cosine on z; e.g. yaw 0 and
		// distance 4 puts the camera 4 units back on z and 2.5 up.
		float dx = distance * Mathf.Cos((Mathf.PI * target.transform.rotation.eulerAngles.y)/180);
		float dy = distance * Mathf.Sin((Mathf.PI * target.transform.rotation.eulerAngles.y)/180);
		transform.position = transform.position - new Vector3 (dy, -2.5f, dx);
		transform.LookAt (target.position + new Vector3(0,2.5f,0));

		if (Input.GetMouseButtonDown (1)) {
			rotationYAxis += transform.rotation.eulerAngles.y - target_y;
		}
		if (Input.GetMouseButtonUp (1)) {
			target_y = transform.rotation.eulerAngles.y;
			
			fixed_rotation = Quaternion.Euler (rotationXAxis, rotationYAxis, 0);

		}
		if (target) {
			if (Input.GetMouseButton (1)) {
				velocityX = xSpeed * Input.GetAxis ("Mouse X") * 1.2f ;
				velocityY = ySpeed * Input.GetAxis ("Mouse Y") * 0.2f;
			}
			// While held, the orbit below replaces the behind-the-target placement for this frame.
			if (Input.GetMouseButton (1)) {
				if (camera_setting == 3 && last_cam_setting != 3) {
					last_cam_setting = 3;
					rotationYAxis += transform.rotation.eulerAngles.y - target_y;
					target_y = transform.rotation.eulerAngles.y;
					fixed_rotation = Quaternion.Euler (rotationXAxis, rotationYAxis, 0);
					velocityX = xSpeed * Input.GetAxis ("Mouse X") * 1.2f ;
					velocityY = ySpeed * Input.GetAxis ("Mouse Y") * 0.2f;
				}
				rotationYAxis += velocityX ;
				rotationXAxis -= velocityY ;

				rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

				rotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
				distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
				Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
				Vector3 position = rotation * negDistance + target.position;

				transform.rotation = rotation;
				transform.position = position;
				transform.LookAt(target.position+ new Vector3 (0, 1, 0));
				velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
				velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
			} 
			if (camera_setting != 3) {
				last_cam_setting = camera_setting;
			}
		}
	}
	/// <summary>
	/// Brings an angle past ±360 back by one turn, then clamps; e.g. 370 with limits -90 and 90
	/// becomes 10.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}

	public void Update(){

	}

	public void change_audio(){
		// AudioListener.volume is global, so the slider scales all audio.
		AudioListener.volume = musicSlider.value;
	}
}
