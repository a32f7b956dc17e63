/*
 * While the player is in the Back state, each physics step that an "Obs"-tagged collider whose
 * ObsBase is not dead stays in this trigger raises OnTriggerObs with that ObsBase.
 */
using UnityEngine;

public class CheckObsTrigger : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (PlayerControl.Instance.ActorState == ActorState.Back)
        {
            if (other.CompareTag("Obs"))
            {
                ObsBase obs = other.gameObject.GetComponent<ObsBase>();

                if (obs.IsDie) return;
                
                EventManager.Call("OnTriggerObs", obs);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        
    }
}
