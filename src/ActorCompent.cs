/*
 * Base behaviour that gives subclasses an empty, overridable FixedUpdate hook.
 */
using UnityEngine;

public class ActorCompent : MonoBehaviour
{
    protected virtual void FixedUpdate()
    {
        
    }
}
