/*
 * Knockback effect. At start it fixes a target buffValue units along Vector3.left from the
 * carrier's position. Each step it then lerps the carrier toward that target by elapsed time over
 * the template duration, and Lerp clamps the fraction once it passes 1.
 */
using UnityEngine;

public class BuffRepel : BuffBase
{
    private Vector3 endPos;
    private Vector3 startPos;
    private float time = 0;

    protected override void OnTriggerStart()
    {
        base.OnTriggerStart();
        startPos = _buffCarrier.transform.position;
        endPos = _buffCarrier.transform.position + Vector3.left * _buffTemp.buffValue;
        time = 0;
    }

    protected override void OnTrigger()
    {
        base.OnTrigger();
        time += Time.deltaTime;
        Vector3 newPos = Vector3.Lerp(startPos, endPos, time / _buffTemp.duration);
        _buffCarrier.transform.position = newPos;
    }

    protected override void OnTriggerEnd()
    {
        base.OnTriggerEnd();
    }
}
