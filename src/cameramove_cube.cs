/*
 * When an object tagged "Pad" enters this trigger, starts the height animation on the first
 * Camera_Rotated_Around found, always passing center 1. Center is only logged.
 */
using UnityEngine;

public class cameramove_cube : MonoBehaviour {
    [SerializeField]
    int Center;
    void Start() {

    }
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Pad") {
            StartCoroutine(FindObjectOfType<Camera_Rotated_Around>().CameraPositonMove(1));
            Debug.Log("Triiger_Pad : Master->" + Center);
        }
    }
}
