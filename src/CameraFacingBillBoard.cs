/*
 * Each frame, turns this object to share the main camera's facing and up direction.
 */
using UnityEngine;

public class CameraFacingBillBoard : MonoBehaviour {
    private void Update() {
        Camera referenceCamera = Camera.main;
        transform.LookAt(transform.position + referenceCamera.transform.rotation * Vector3.forward,
            referenceCamera.transform.rotation * Vector3.up);
    }
}
