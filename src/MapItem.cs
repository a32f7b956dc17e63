/*
 * A scrolling track tile with start and end markers, which MapControl classifies, shifts each
 * frame and snaps to a new z.
 */
using DG.Tweening;
using UnityEngine;

public class MapItem : MonoBehaviour
{
    public Transform StartPoint;
    public Transform EndPoint;

    public BoxCollider Collider;

    /// <summary>
    /// The argument is a signed distance in world z for this call, not a rate.
    /// </summary>
    public void Move(float speed)
    {
        transform.Translate(Vector3.forward * speed, Space.World);
    }

    public void SetPosition(float z)
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }
}
