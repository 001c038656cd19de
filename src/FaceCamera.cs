/*
 * Each LateUpdate turns the object to match the main camera's forward and up, so it faces the same
 * way as the camera rather than toward its position.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour{


    void LateUpdate(){
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
            Camera.main.transform.rotation * Vector3.up);
    }
}
