/*
 * Holds one applied buff: a unique id from BuffManager, its template, and the timers that decide
 * when it fires. ActorBuff calls OnTrigger every physics step. Once the template delay has built
 * up, the execute type decides whether TriggerEnter runs, and TriggerEnter dispatches on buff type
 * to an effect object. BuffRepel builds the knockback effect lazily. Its end callback has
 * BuffManager remove this buff from its carrier, after which the carrier and template references
 * are cleared.
 */
using System.Collections.Generic;

public class BuffData
{
    /// <summary>
    /// id
    /// </summary>
    private long id;

    /// <summary>
    /// buff模板
    /// </summary>
    private BuffTemp buffTemp;

    /// <summary>
    /// buff持续时间
    /// </summary>
    private float buffDuration = 0;

    /// <summary>
    /// buff延时
    /// </summary>
    private float buffDelay = 0;

    /// <summary>
    /// 循环buff间隔
    /// </summary>
    private float buffInterval = 0;
    
    /// <summary>
    /// 是否触发过
    /// </summary>
    private bool isTriggerOnce = false;
    
    /// <summary>
    /// buff携带者
    /// </summary>
    private ActorBuff buffCarrier;

    /// <summary>
    /// 击退
    /// </summary>
    private BuffRepel _buffRepel;

    /// <summary>
    /// buff列表
    /// </summary>
    private readonly List<BuffBase> listBuff = new List<BuffBase>();

    public BuffData(ActorBuff buffCarrier, int tempID)
    {
        // Each buff gets the next id from the manager, so no two share one.
        id = BuffManager.getInstance.CreateBuffDataId();
        // GetBuffTemp returns null for an id that has not been loaded, and InitData reads the
        // template at once, so templates are read before any BuffData is built.
        buffTemp = BuffManager.getInstance.GetBuffTemp(tempID);
        this.buffCarrier = buffCarrier;
        
        InitData();
    }

    public long Id
    {
        get { return id; }
    }

    public BuffTemp BuffTemp
    {
        get { return buffTemp; }
    }

    private void InitData()
    {
        buffDelay = 0;
        buffDuration = 0;
        // Starting the interval at its full value makes a loop buff fire on its first step after
        // the delay, instead of waiting one interval first.
        buffInterval = BuffTemp.interval;
        isTriggerOnce = false;
    }

    public void OnTrigger()
    {
        // Before the delay is reached, a step only adds time. For example, with a delay of 0.5 and
        // a deltaTime of 0.02, the effect first runs on about the 26th step.
        if(buffDelay >= BuffTemp.delay)
        {
            switch (BuffTemp.buffExecuteType)
            {
                case BuffExecuteType.Once:
                {
                    // Entered once; a started knockback is then driven every step until it ends.
                    if (!isTriggerOnce || _buffRepel != null)
                    {
                        TriggerEnter();
                        isTriggerOnce = true;
                    }
                    break;
                }
                case BuffExecuteType.Loop:
                {
                    // buffInterval is reset after firing, so a loop buff fires once per interval.
                    if (buffInterval >= BuffTemp.interval)
                    {
                        TriggerEnter();
                        buffInterval = 0;
                    }
                    else
                    {
                        buffInterval += UnityEngine.Time.deltaTime;
                    }
                    break;
                }
                case BuffExecuteType.Duration:
                {
                    TriggerEnter();
                    break;
                }
            }
        }
        else
        {
            buffDelay += UnityEngine.Time.deltaTime;
        }
    }

    private void TriggerEnter()
    {
        switch (BuffTemp.buffType)
        {
            case BuffType.Repel:
            {
                BuffRepel.OnTriggerEnter();
                break;
            }
            case BuffType.Vertigo:
            {
                break;
            }
            case BuffType.BloodLoss:
            {
                break;
            }
            case BuffType.BloodReturn:
            {
                break;
            }
            case BuffType.HitFly:
            {
                break;
            }
            case BuffType.SlowDown:
            {
                break;
            }
            case BuffType.ContinueBloodLoss:
            {
                break;
            }
            case BuffType.ContinueBloodReturn:
            {
                break;
            }
        }
    }

    /// <summary>
    /// 击退buff
    /// </summary>
    public BuffRepel BuffRepel
    {
        // The first read creates and initialises the knockback effect and adds it to listBuff. Its
        // end callback nulls the field before removing this buff, so the Once branch in OnTrigger
        // stops re-entering it.
        get
        {
            if (_buffRepel == null)
            {
                _buffRepel = new BuffRepel();
                _buffRepel.Init(buffCarrier, buffTemp, () =>
                {
                   _buffRepel = null;
                   TriggerEnd();
                });
                listBuff.Add(_buffRepel);
            }
            return _buffRepel;
        }
    }

    /// <summary>
    /// 触发结束
    /// </summary>
    private void TriggerEnd()
    {
        // Runs before buffCarrier is cleared, because the manager needs the carrier to find the
        // list to remove this buff from.
        BuffManager.getInstance.RemoveBuff(buffCarrier, Id);
        buffCarrier = null;
        buffTemp = null;
    }
}
