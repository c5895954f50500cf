/*
 * Points the canvas at the main camera, then moves the wheel under the camera at local z 6 with
 * zero rotation; the wheel is destroyed when this page is disabled.
 */
using UnityEngine;

public class IncentiveWheelPage : MonoBehaviour {

	public Transform incentiveWheelTransform;
	public Canvas canvas;

	void Start () {
		canvas.worldCamera = CameraService.mainCamera;
		canvas.planeDistance = 1;
		incentiveWheelTransform.parent = CameraService.Instance.gameObject.transform;
		incentiveWheelTransform.localPosition = new Vector3(0,0,6);
		incentiveWheelTransform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	void OnDisable() {
		if(incentiveWheelTransform != null) {
			Destroy(incentiveWheelTransform.gameObject);
		}
	}
}
