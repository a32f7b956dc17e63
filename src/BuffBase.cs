/*
 * Runs one buff effect as a start, step and end cycle driven by repeated OnTriggerEnter calls. The
 * first call runs OnTriggerStart. Later calls run OnTrigger and add Time.deltaTime until the
 * template duration is reached. OnTriggerEnd then stops further triggering and invokes the
 * callback passed to Init.
 */
using System;
using UnityEngine;

public class BuffBase
{
    protected BuffTemp _buffTemp;
    private Action ActionTriggerEnd;
    
    /// <summary>
    /// 携带者
    /// </summary>
    protected ActorBuff _buffCarrier;

    protected bool isTriggerStart;
    protected float buffDuration;
    protected bool isTrigger;

   public virtual void Init(ActorBuff buffCarrier, BuffTemp temp , Action ActionTriggerEnd)
    {
        _buffCarrier = buffCarrier;
        _buffTemp = temp;
        buffDuration = 0;
        isTrigger = true;
        isTriggerStart = false;
        this.ActionTriggerEnd = ActionTriggerEnd;
    }
    
    /// <summary>
    /// buff 触发开始
    /// </summary>
    protected virtual void OnTriggerStart()
    {
    }

    /// <summary>
    /// 激活buff
    /// </summary>
    public void OnTriggerEnter()
    {
        if (!isTrigger) return;

        if (!isTriggerStart)
        {
            OnTriggerStart();
            isTriggerStart = true;
        }
        else
        {
            OnTrigger();

            // The check comes before this step's time is added, so with a duration of 0 the second
            // call runs OnTrigger once and then ends.
            if (buffDuration >= _buffTemp.duration)
            {
                OnTriggerEnd();
            }

            else
            {
                buffDuration += Time.deltaTime;
            }
        }
    }
    
    /// <summary>
    /// buff触发
    /// </summary>
    protected virtual void OnTrigger()
    {
    }

    /// <summary>
    /// buff触发结束
    /// </summary>
    protected virtual void OnTriggerEnd()
    {
        isTrigger = false;

        if (ActionTriggerEnd != null)
        {
            ActionTriggerEnd();
        }
    }
}
