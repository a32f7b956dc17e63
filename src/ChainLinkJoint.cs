/*
 * At start, connects this link's HingeJoint to the Rigidbody on its parent object.
 */
using UnityEngine;

public class ChainLinkJoint : MonoBehaviour {
    void Start () {
        transform.GetComponent<HingeJoint>().connectedBody = transform.parent.GetComponent<Rigidbody>();
	}
}
