/*
 * Keeps the buffs on one actor and advances them every physics step: FixedUpdate runs the base
 * step, then calls OnTrigger on each held BuffData in list order. AddBuff ignores a buff whose
 * template id is already held. Otherwise it removes every held buff whose template id the new buff
 * lists as covered, then appends the new one. RemoveBuff drops the first entry whose BuffData id
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorBuff : ActorCompent
{
    /// <summary>
    /// buff列表
    /// </summary>
    private readonly List<BuffData> listBuff = new List<BuffData>();

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        
        TriggerBuff();
    }

    /// <summary>
    /// 添加buff
    /// </summary>
    /// <param name="buffData"></param>
    public void AddBuff(BuffData buffData)
    {
        // With an empty list there is nothing to match or cover, so the buff is simply appended.
        if (listBuff.Count > 0)
        {
            for (int i = 0; i < listBuff.Count; i++)
            {
                if (listBuff[i].BuffTemp.tempID == buffData.BuffTemp.tempID)
                {
                    return;
                }
            }
            
            if (buffData.BuffTemp.listCoverBuff.Count > 0)
            {
                for (int i = 0; i <buffData.BuffTemp.listCoverBuff.Count ; i++)
                {
                    // Walks backwards so that RemoveAt does not skip the element that shifts into
                    // slot j.
                    for (int j = listBuff.Count - 1; j >=0 ; j--)
                    {
                        if (listBuff[j].BuffTemp.tempID == buffData.BuffTemp.listCoverBuff[i])
                        {
                            listBuff.RemoveAt(j);
                        }
                    }
                }
            }
        }

        listBuff.Add(buffData);
    }

    /// <summary>
    /// 移除buff
    /// </summary>
    /// <param name="buffID"></param>
    public void RemoveBuff(long buffID)
    {
        for (int i = 0; i < listBuff.Count; i++)
        {
            if (listBuff[i].Id == buffID)
            {
                listBuff.RemoveAt(i);
                break;
            }
        }
    }

    private void TriggerBuff()
    {
        if (listBuff.Count > 0)
        {
            for (int i = 0; i < listBuff.Count; i++)
            {
                listBuff[i].OnTrigger();
            }
        }
    }
}
