/*
 * Each frame, orbits this object around rotatePoint's position and up axis by speed degrees per
 * second, with the angle's sign reversed.
 */
using UnityEngine;

public class ActorBallRotate : MonoBehaviour
{
    public Transform rotatePoint;
    bool isMove;
    private bool isRotate = true;
    
    public float speed = 10.0f;
    void Start()
    {
        isRotate = true;
    }

    void Update()
    {
        if (isRotate)
        {
            this.transform.RotateAround(rotatePoint.position, rotatePoint.up, -speed * Time.deltaTime);
        }
    }
}
