/*
 * Runs the player's turn as a state machine over ActorState: Run waits at the start, Action pushes
 * Point forward over the skill-derived distance, and Back or SuperBack brings it home, where
 * EndGame returns to Run. Each frame Update first moves Point for the current state, then lets a
 * one-finger horizontal drag steer the ball between the map's x limits during Action and Back.
 * Obstacle hits arrive through the OnTriggerObs event; each counts toward the trigger limit,
 * golden ones toward the golden reward, and reaching the limit switches to SuperBack unless that
 * reward is running. Init must run first to register events and place camera and ball; StartGame
 * then plays the intro and enters Action.
 */
using DG.Tweening;
using GardeVan;
using System.Collections;
using System.Collections.Generic;
using Tween;
using UnityEngine;

public class PlayerControl : SingletonMono<PlayerControl>
{
    public Transform Point;
    [Header("模型")]
    public Transform Actor;
    public Transform CameraPoint1;
    public Camera camera;
    /// <summary>
    /// 球的位置
    /// </summary>
    public Transform BallPoint;
    /// <summary>
    /// 角色的关键帧驱动
    /// </summary>
    public Animator ActorAnimator;
    public Transform ActorBallPoint;

    private GameObject actorObjBall;
    private GameObject objBall;

    [Header("角色待机位移速度")]
    public float ActorRunSpeed = 1;
    [Header("破坏时的位移速度")]
    public float BackMoveSpeed = 1;
    [Header("前进时间")]
    public float ActionTime = 2;
    [Header("破坏完成返回起点时间")]
    public float SuperBackTime = 2;
    [Header("回来时延迟时间")]
    public float BackDelay = 0.5f;
    [Header("回来时延迟时间（破坏数量达到上限）")]
    public float SuperBackDelay = 0.5f;
    /// <summary>
    /// 记录触发的物体
    /// </summary>
    public List<ObsBase> listTriggerObs = new List<ObsBase>();

    /// <summary>
    /// Hits counted this turn outside the golden reward; cleared on entering Run and compared with
    /// PlayerInfo.TriggerTotal.
    /// </summary>
    private float triggerCount = 0;
    public float TriggerCount
    {
        get
        {
            return triggerCount;
        }
    }
    /// <summary>
    /// 进入出发黄金车奖励条件，未领取
    /// </summary>
    private int goldenCount = 0;
    public int GoldenCount
    {
        get
        {
            return goldenCount;
        }

        private set
        {
            goldenCount = value;
        }
    }
    /// <summary>
    /// 是否完成触发黄金车特殊奖励
    /// </summary>
    private bool isGoldenReward = false;
    public bool IsGoldenReward
    {
        get
        {

            return isGoldenReward;
        }

        // Clearing the flag ends the golden reward: the golden count restarts at 0 and, if the
        // trigger limit was reached while the reward ran, the SuperBack return that OnTriggerObs
        // held back starts now.
        set
        {
            isGoldenReward = value;
            if (!isGoldenReward)
            {
                GoldenCount = 0;
                EventManager.Call("RefreshGoldenObsValue");

                if (TriggerCount >= PlayerInfo.TriggerTotal)
                {
                    ChangeActorState(ActorState.SuperBack);
                }
            }
        }
    }

    /// <summary>
    /// Forward length of this turn, read from PlayerInfo.MaxDistance on entering Action; SuperBack
    /// speed also scales with it.
    /// </summary>
    private float maxDistance = 0;
    private bool isMove = false;

    [Header("达成黄金车奖励目标")]
    public int GoldenTotal = 5;
    [Header("黄金车刷新数量")]
    public int GoldenRefreshTotal = 30;
    [Header("黄金车刷新范围")]
    public float GoldenTotalRefreshRange = 150;

    public float CameraFieldOfViewMin = 45;
    public float CameraFieldOfViewMax = 60;
    private ActorState actorState;

    public void Init()
    {
        EventManager.Add("APPLICATION_FOCUS", APPLICATION_FOCUS);
        EventManager.Add("OnTriggerObs", OnTriggerObs);

        EventManager.Add("EquipSkinChange", OnEquipSkinChange);

        // Entering Run puts the ball at its start position, plays idle and clears the trigger
        // count.
        ChangeActorState(ActorState.Run);

        BallPoint.localPosition = new Vector3(0, 10, -55);

        camera.fieldOfView = CameraFieldOfViewMax;

        // Snaps the camera to CameraPoint1, the same pose EndGame tweens back to.
        camera.transform.eulerAngles = CameraPoint1.rotation.eulerAngles;
        camera.transform.position = CameraPoint1.position;

        ActorAnimator.Play("Idle");

        // Spawns the ball models of the currently equipped skin.
        OnEquipSkinChange(null);
    }
    protected override void Update()
    {
        // Movement runs before touch handling, so a drag this frame shifts the ball after Point
        // has moved.
        Move();

        TouchEvent();
    }

    /// <summary>
    /// 角色是否正在运行
    /// </summary>
    public bool IsMove
    {
        get
        {
            return isMove;
        }

        private set
        {
            isMove = value;
        }
    }

    public ActorState ActorState
    {
        get
        {
            return actorState;
        }

        // Every assignment raises ActorStateChange, including when the state does not change.
        private set
        {
            actorState = value;
            EventManager.Call("ActorStateChange");
        }
    }

    /// <summary>
    /// Distance covered in the current leg, forward in Action and backward in Back or SuperBack;
    /// reset on entering Action and Back.
    /// </summary>
    private float moveDistance;
    public float MoveDistance
    {
        get
        {
            return moveDistance;
        }

        private set
        {
            moveDistance = value;
        }
    }


    public void StartGame()
    {
        TaskManager.CreateTask(YieldAction()).Start();
    }

    /// <summary>
    /// Intro timeline: zoom in for 0.5 s, start the run animation, enter Action after 1 s more,
    /// then 0.1 s later tween the ball to its play spot, build the map and zoom back out.
    /// </summary>
    IEnumerator YieldAction()
    {
        camera.DOFieldOfView(CameraFieldOfViewMin, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ActorAnimator.Play("Run");
        yield return new WaitForSeconds(1);
        // Point begins advancing here, during the 0.1 s wait before the map is built.
        ChangeActorState(ActorState.Action);
        yield return new WaitForSeconds(0.1f);
        BallPoint.DOLocalMove(new Vector3(0, 1, -3), 0.5f);

        MapControl.Instance.InitGameMap();

        camera.DOFieldOfView(CameraFieldOfViewMax, 0.4f);
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    private void EndGame()
    {
        OnTouchEnd();
        ChangeActorState(ActorState.Run);
        GameManager.Instance.ChangeState(GameState.End);
        camera.transform.DORotate(CameraPoint1.rotation.eulerAngles, 1);
        camera.transform.DOMove(CameraPoint1.position, 1);
    }

    #region 角色移动
    /// <summary>
    /// 转变角色状态
    /// </summary>
    /// <param name="actorState"></param>
    public void ChangeActorState(ActorState actorState)
    {
        // The state is stored and announced before the per-state setup below runs.
        this.ActorState = actorState;

        switch (actorState)
        {
            //待机
            case ActorState.Run:
                BallPoint.localPosition = new Vector3(0, 10, -55);
                ActorAnimator.Play("Idle");
                IsMove = false;
                triggerCount = 0;
                break;
            //破坏
            case ActorState.Action:
                maxDistance = PlayerInfo.MaxDistance;
                IsMove = true;
                MoveDistance = 0;
                break;
            //返回
            case ActorState.Back:
                // Back clears the list of hit obstacles and takes the distance just covered as its
                // return length, so the return retraces the forward trip from 0.
                listTriggerObs.Clear();
                IsMove = true;
                backMaxDistance = MoveDistance;
                MoveDistance = 0;
                backDelay = 0;
                break;
            //回来时触发破坏最大上限
            case ActorState.SuperBack:
                // SuperBack leaves MoveDistance and backMaxDistance as they were and only restarts
                // its own delay.
                IsMove = true;
                superBackDelay = 0;
                break;
        }
    }

    bool isTouching = false;
    Vector3 startTouchPos;
    Vector3 lastTouchPos;
    [Header("手指滑动偏移量")]
    public float TouchOffset = 0.1f;
    [Header("滑动后球跟随的时间")]
    public float LineFollowDruation = 0.5f;


    #region 触摸事件
    /// <summary>
    /// 触摸事件
    /// </summary>
    private void TouchEvent()
    {
        // Only a single touch's Began and Ended phases are read; the drag position itself comes
        // from Input.mousePosition, which Unity fills from the touch by default.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTouchStart();
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnTouchEnd();
            }
        }

        if (isTouching)
        {
            OnTouching();
        }
    }

    /// <summary>
    /// 触摸开始
    /// </summary>
    void OnTouchStart()
    {
        // Drags are ignored while waiting at the start and during SuperBack.
        if (ActorState == ActorState.Run || ActorState == ActorState.SuperBack)
        {
            return;
        }
        isTouching = true;
        startTouchPos = Input.mousePosition;
        lastTouchPos = startTouchPos;
    }

    /// <summary>
    /// 触摸中
    /// </summary>
    void OnTouching()
    {
        if (ActorState == ActorState.Run || ActorState == ActorState.SuperBack)
        {
            return;
        }

        // The first drag completes the tutorial: the flag is saved, time resumes after the pause
        // set when Action ended, and the guide hides.
        if (!PlayerPrefsTools.GetData<bool>("IsGuideComplete", false))
        {
            PlayerPrefsTools.SetData("IsGuideComplete", true);
            Time.timeScale = 1;
            UIManager.getInstance.GetView<BattleUI>().OnGuideActive(false);
        }

        float deltaX = Input.mousePosition.x - lastTouchPos.x;

        // Horizontal finger movement is scaled into ball x; e.g. 50 px with TouchOffset 0.1 moves
        // the ball 5 units before clamping to the map's limits.
        float newX = deltaX * TouchOffset + BallPoint.localPosition.x;

        if (newX > MapControl.Instance.MaxXRange.localPosition.x)
        {
            newX = MapControl.Instance.MaxXRange.localPosition.x;
        }
        else if (newX < MapControl.Instance.MinXRange.localPosition.x)
        {
            newX = MapControl.Instance.MinXRange.localPosition.x;
        }
        BallPoint.localPosition = new Vector3(newX, BallPoint.localPosition.y, BallPoint.localPosition.z);

        // Storing the current position makes each frame use only the movement since the previous
        // frame.
        lastTouchPos = Input.mousePosition;
    }

    /// <summary>
    /// 触摸结束
    /// </summary>
    void OnTouchEnd()
    {
        // Also called on focus events and at game end, so a lost Ended phase cannot leave dragging
        // on.
        isTouching = false;
    }

    #endregion

    #endregion

    /// <summary>
    /// 滚球移动
    /// </summary>
    private void Move()
    {
        if (IsMove)
        {
            switch (ActorState)
            {
                // Nothing moves Point in Run; IsMove is false there in any case.
                case ActorState.Run:
                    //位移逻辑交于外部Animator逻辑结合
                    break;
                //破坏状态
                case ActorState.Action:
                    ActionMove();
                    break;
                //返回破坏
                case ActorState.Back:
                    BackMove();
                    break;
                case ActorState.SuperBack:
                    SuperBackMove();
                    break;
            }
        }
    }
    /// <summary>
    /// 破坏移动
    /// </summary>
    private void ActionMove()
    {
        // Speed is maxDistance / ActionTime, so the trip lasts ActionTime seconds; e.g. 200 over 2
        // s is 100 units per second.
        float moveDis = maxDistance / ActionTime * Time.deltaTime;

        // The last step is clamped so MoveDistance lands exactly on maxDistance.
        if (MoveDistance + moveDis > maxDistance)
        {
            moveDis = maxDistance - MoveDistance;
        }
        MoveDistance += moveDis;
        Point.transform.Translate(Vector3.forward * moveDis);

        EventManager.Call("PlayerDistanceChange");

        if (MoveDistance >= maxDistance)
        {
            ChangeActorState(ActorState.Back);

            // In the tutorial, time stops at the far end with the guide shown; since deltaTime is
            // then 0, the return does not start until the first drag resumes time.
            if (!PlayerPrefsTools.GetData<bool>("IsGuideComplete", false))
            {
                UIManager.getInstance.GetView<BattleUI>().OnGuideActive(true);
                Time.timeScale = 0;
            }
        }
    }

    private float backDelay = 0f;
    private void BackMove()
    {
        float moveDis = 0;

        // Waits BackDelay seconds at the far end before moving back.
        if (backDelay < BackDelay)
        {
            backDelay += Time.deltaTime;
            return;
        }
        else
        {
            // The normal return uses the fixed BackMoveSpeed, unlike SuperBack whose speed follows
            // maxDistance.
            moveDis = Time.deltaTime * BackMoveSpeed;
        }
        if (MoveDistance + moveDis > backMaxDistance)
        {
            moveDis = backMaxDistance - MoveDistance;
        }
        MoveDistance += moveDis;
        Point.transform.Translate(Vector3.forward * moveDis * -1f);

        // Within 35 units of the start the ball tweens to its resting spot at (0, 10, -45).
        if (backMaxDistance - MoveDistance <= 35)
        {
            BallPoint.DOLocalMove(new Vector3(0, 10, -45), 0.5f);
        }

        if (MoveDistance >= backMaxDistance)
        {
            // Reaching the start ends the game, and the switch to Run stops further movement.
            EndGame();
        }
    }

    private float superBackDelay = 0f;
    private float backMaxDistance = 0f;

    public void SuperBackMove()
    {
        float moveDis = 0;

        if (superBackDelay < SuperBackDelay)
        {
            superBackDelay += Time.deltaTime;
            return;
        }
        else
        {
            // Return speed is maxDistance / SuperBackTime; e.g. 200 over 2 s is 100 units per
            // second after SuperBackDelay.
            moveDis = maxDistance / SuperBackTime * Time.deltaTime;
        }

        if (MoveDistance + moveDis > backMaxDistance)
        {
            moveDis = backMaxDistance - MoveDistance;
        }
        MoveDistance += moveDis;
        Point.transform.Translate(Vector3.forward * moveDis * -1f);

        // SuperBack begins moving the ball home earlier, 55 units from the start instead of 35.
        if (backMaxDistance - MoveDistance <= 55)
        {
            BallPoint.DOLocalMove(new Vector3(0, 10, -45), 0.5f);
        }

        if (MoveDistance >= backMaxDistance)
        {
            EndGame();
        }
    }

    private void OnTriggerObs(object value)
    {
        // The event value must be an ObsBase; the cast throws otherwise.
        ObsBase obsBase = (ObsBase)value;

        // During the golden reward hits are not counted and the camera shake is weaker.
        if (!IsGoldenReward)
        {
            triggerCount++;

            if (obsBase.IsGolden)
            {
                GoldenCount++;
                EventManager.Call("RefreshGoldenObsValue");
            }

            if (GoldenCount >= GoldenTotal)
            {
                SDKManager.LogEvent("goldtime");

                // Starting the reward freezes counting until IsGoldenReward is set false, and
                // passes the hit obstacle's ID to the map.
                IsGoldenReward = true;
                SoundManager.getInstance.PlaySound(SoundName.ShowTime);

                UIManager.getInstance.GetView<BattleUI>().ShowGoldenView();

                MapControl.Instance.LoadGoldenReward(obsBase.DataTemp.DataTemp.ID);
            }

            camera.DOShakePosition(0.1f, 0.5f, 10, 90);
            SoundManager.getInstance.Vibrate();
        }
        else
        {
            camera.DOShakePosition(0.1f, 0.2f, 10, 90);
            SoundManager.getInstance.Vibrate();
        }

        // These steps run for every hit, whether or not the reward is active.
        obsBase.OnTrigger();
        listTriggerObs.Add(obsBase);
        MapControl.Instance.OnTriggerObs(obsBase);
        // The limit holds off SuperBack while the reward runs; the IsGoldenReward setter starts it
        // once the reward ends.
        if (TriggerCount >= PlayerInfo.TriggerTotal)
        {
            if (!IsGoldenReward)
            {
                ChangeActorState(ActorState.SuperBack);
            }
        }
    }
    private IEnumerator YieldStartMove(float time)
    {
        yield return new WaitForSeconds(time);
        IsMove = true;
    }

    private void APPLICATION_FOCUS(object value)
    {
        OnTouchEnd();
    }

    /// <summary>
    /// Replaces both ball models, one under BallPoint and one under ActorBallPoint, with the
    /// equipped skin's prefab, despawning the previous ones and zeroing their local pose.
    /// </summary>
    private void OnEquipSkinChange(object value)
    {
        if (objBall != null)
        {
            PoolManager.Despawn(objBall);
        }
        objBall = PoolManager.Spawn<Transform>(DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin.DataTemp.Prefab, "Prefab/Game/BallRender/", Vector3.zero, BallPoint).gameObject;
        objBall.transform.localPosition = Vector3.zero;
        objBall.transform.localRotation = Quaternion.identity;

        if (actorObjBall != null)
        {
            PoolManager.Despawn(actorObjBall);
        }
        actorObjBall = PoolManager.Spawn<Transform>(DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin.DataTemp.Prefab, "Prefab/Game/BallRender/", Vector3.zero, ActorBallPoint).gameObject;
        actorObjBall.transform.localPosition = Vector3.zero;
        actorObjBall.transform.localRotation = Quaternion.identity;
    }

}
