/*
 * Bounces an object from its start position along parabolic arcs while it drifts sideways, spins
 * it during the first arc only, then after delayFly moves it with DOTween to a world-space target
 * and passes its GameObject to the callback. StartMove resets the per-run state and sets isMove;
 * nothing moves before it is called. Update advances the arcs each frame and halves height and
 * duration after each arc. Once count extra arcs have played, Update hands off to YieldFlyTween.
 */
using System.Collections;
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 金币飞行动效
/// </summary>
public class GoldAnimation : MonoBehaviour
{

    /// <summary>
    /// X轴方向移动
    /// </summary>
    int MoveX;
    bool isMove;
    Vector3 XDirection;
    float _a;
    float _b;
    float _curTime;
    /// <summary>
    /// 当前移动时间
    /// </summary>
    float jumpDuration_;
    /// <summary>
    /// 当前移动跳起高度
    /// </summary>
    float height_;
    float count_;
    /// <summary>
    /// X轴时间
    /// </summary>
    float xMoveTime;
    /// <summary>
    /// 旋转持续时间
    /// </summary>
    float rotateDuration;
    /// <summary>
    /// 旋转方向：左或者右
    /// </summary>
    float rotateDirection;
    /// <summary>
    /// 当前飞行来回持续时间
    /// </summary>
    float nowRotateDuration;
    bool isRotate;
    /// <summary>
    /// 飞行目标位置
    /// </summary>
    Vector3 flyTarget;
    /// <summary>
    /// 结束后的回调
    /// </summary>
    System.Action<GameObject> completeAction;


    /// <summary>
    /// 跳动持续时间
    /// </summary>
    public float jumpDuration = 0.5f;
    /// <summary>
    /// 每次跳起来的高度
    /// </summary>
    public float height = 100;
    /// <summary>
    /// 跳动次数
    /// </summary>
    public int count = 3;
    /// <summary>
    ///水平移动范围最大值
    /// </summary>
    public int MoveXMax = 50;
    /// <summary>
    ///水平移动范围最小值
    /// </summary>
    public int MoveXMin = 100;
    /// <summary>
    /// 跳完后飞向目标点的时间延迟
    /// </summary>
    public float delayFly = .2f;
    /// <summary>
    /// 飞行到目标点的持续时间
    /// </summary>
    public float flyDuration = 1.5f;
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float rotateSpeed = 3;
    /// <summary>
    /// 旋转总持续时间随机最大值
    /// </summary>
    public float maxRotateDuration = 2;
    /// <summary>
    /// 旋转总持续时间随机最小值
    /// </summary>
    public float minRotateDuration = 1;




    Vector3 _homePos = Vector3.zero;
    Vector3 _tempPos = Vector3.zero;


    public void StartMove(Vector3 flyTarget, Action<GameObject> completeAction = null)
    {
        this.completeAction = completeAction;
        this.flyTarget = flyTarget;
        _homePos = transform.localPosition;
        jumpDuration_ = jumpDuration;
        height_ = height;
        count_ = count;
        xMoveTime = 0;
        _curTime = 0;
        nowRotateDuration = 0;

        //获得随机的左移还是右移
        int moveX = UnityEngine.Random.Range(0, 2);
        if (moveX == 0) XDirection = Vector3.left;
        else XDirection = Vector3.right;
        // The int overload of Random.Range excludes its upper bound, hence the + 1 so MoveXMax
        // itself can be drawn.
        MoveX = UnityEngine.Random.Range(MoveXMin, MoveXMax + 1);

        //获得旋转方向
        int rotateDir = UnityEngine.Random.Range(0, 2);
        if (rotateDir == 0) rotateDirection = rotateSpeed * -1;
        else rotateDirection = rotateSpeed;
        rotateDuration = UnityEngine.Random.Range(minRotateDuration, maxRotateDuration);

        CalculateAAndB();
        isMove = true;
    }

    /// <summary>
    /// 抛物线算法,动态控制y值
    /// s = ax^2+bx,s = height, x= jumpDuration, b-> 0
    /// </summary>
    void CalculateAAndB()
    {
        // Solves s(t) = a·t² + b·t for s(0) = s(T) = 0 with peak h at T/2, so a = -4h/T² and b =
        // 4h/T: for h = 100 and T = 0.5, a = -1600, b = 800, and s(0.25) = -100 + 200 = 100.
        _a = -4 * height_ / Mathf.Pow(jumpDuration_, 2f);
        _b = _a * -1 * jumpDuration_;
    }


    private void Update()
    {
        if (isMove && gameObject)
        {

            // Every arc restarts its y curve from _homePos, but xMoveTime is never reset between
            // arcs, so the sideways offset keeps growing at MoveX units per second across all
            // arcs.
            if (_curTime < jumpDuration_)
            {
                _curTime += Time.deltaTime;
                //移动计时器增加
                xMoveTime += Time.deltaTime;

                //实时改变y值
                _tempPos = _homePos + (_a * Mathf.Pow(_curTime, 2) + _b * _curTime) * Vector3.up;

                //实时改变x值
                _tempPos = _tempPos + xMoveTime * MoveX * XDirection;

                //执行移动
                transform.localPosition = _tempPos;
            }
            else if (count_ > 0)
            {

                //如果上下次数没有完成
                count_--;
                _curTime = 0;
                // Each extra arc is half as high and half as long as the previous one: with the
                // defaults, four arcs of 100, 50, 25 and 12.5 units lasting 0.5, 0.25, 0.125 and
                // 0.0625 seconds.
                height_ = 0.5f * height_;
                jumpDuration_ = 0.5f * jumpDuration_;
                CalculateAAndB();
            }
            else
            {
                //如果所有动画过程都已经完成，则结束循环
                isMove = false;
                //执行目标飞行
                TaskManager.CreateTask(YieldFlyTween()).Start();
            }
            // True only while count_ still equals count, that is during the first arc, and until
            // rotateDuration seconds of spin have passed.
            isRotate = count_ == count && nowRotateDuration < rotateDuration;

        }
        if (isRotate)
        {
            nowRotateDuration += Time.deltaTime;
            // Turns by rotateDirection degrees each frame, not each second, around z.
            this.transform.localEulerAngles += new Vector3(0, 0, rotateDirection);
        }
    }

    IEnumerator YieldFlyTween()
    {
        yield return new WaitForSeconds(delayFly);
        // DOMove works in world space while the bounce used localPosition, so flyTarget is a world
        // position.
        transform.DOMove(flyTarget, flyDuration).OnComplete(() =>
        {
            if (completeAction != null)
                completeAction(gameObject);
        });
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
