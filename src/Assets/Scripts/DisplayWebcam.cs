/*
 * Plays a webcam feed on this object's renderer material from Start until the object is destroyed,
 * choosing one of the available capture devices.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using UnityEngine.UI;

public class DisplayWebcam : MonoBehaviour {
	public Camera cam;
	WebCamTexture wt;

	void Start () {
		Debug.Log("DisplayWebcam Initialize");

		WebCamDevice[] devices = WebCamTexture.devices;
		string device = "";
		if (devices.Length > 0)device = devices[0].name ;
		for (int i = 0; i < devices.Length; i++) {
			Debug.Log("Device:" + devices [i].name + "IS FRONT FACING:" + devices [i].isFrontFacing.ToString ( ));
			// The last non-front-facing device wins; if all are front facing, the first listed one
			// stays.
			if (devices [i].isFrontFacing == false) {
				device = devices [i].name;
			}
		}
		wt = new WebCamTexture (device, 10000, 10000, 30);
		wt.Play();

		GetComponent<Renderer>().material.mainTexture = wt;
	}

	// Update is called once per frame
	void Update () {

	}

	void OnDestroy () {
		wt.Stop ();
	}
}
