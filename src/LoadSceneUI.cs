/*
 * Drives a loading bar: callers set a target with SetProgress and the bar creeps toward it each
 * frame, invoking the completion callback once the target reaches Proportion and the bar has
 * caught up. Init with isReset true restarts the loop; Close stops it and drops the callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadSceneUI : UIBase {

    Image picSlider;
    Text lblSlider;
    TaskManager.TaskState loadTask;
    float nowProgress;
    float allProgress;//进度
    /// <summary>
    /// 进度条最大进度
    /// </summary>
    float Proportion;
    System.Action onCompleteEvent;

    protected override void InitView()
    {
        base.InitView();
        picSlider = GetChildElement<Image>("picSlider");
        lblSlider = GetChildElement<Text>("lblSlider");
    }

    protected override void Open()
    {
        base.Open();

    }

    /// <summary>
    /// Init method
    /// </summary>
    /// <param name="Proportion">Proportion.</param>
    /// <param name="onCompleteEvent">On complete event.</param>
    /// <param name="isReset">If set to <c>true</c> is reset.</param>
    public void Init(float Proportion, System.Action onCompleteEvent = null, bool isReset = false)
    {
        if (isReset)
        {
            // Reset runs first because it clears Proportion and the callback, which the next two
            // lines then set.
            OnReset();
        }

        this.Proportion = Proportion;
        this.onCompleteEvent = onCompleteEvent;
    }

    public void OnReset()
    {
        onCompleteEvent = null;
        nowProgress = 0;
        allProgress = 0;
        Proportion = 0;
        // Each reset stops the previous loop before it starts a new one.
        if (loadTask != null)
        {
            loadTask.Stop();
        }
        loadTask = TaskManager.CreateTask(YieldLoad());
        loadTask.Start();
    }

    public void SetProgress(float p)
    {
        allProgress = p;
    }

    IEnumerator YieldLoad()
    {
        yield return null;//等待一帧  保证进度条初始值为0  解决hideflags问题
        while (true)
        {
            // The bar moves by twice the frame time, so it climbs from 0 to 1 in about half a
            // second, and it never passes allProgress.
            nowProgress += Time.deltaTime * 2;
            if (nowProgress > allProgress)
            {
                nowProgress = allProgress;
            }
            RefreshProgress(nowProgress);
            // Completion needs both the target at or above Proportion and the bar caught up; the
            // loop keeps going, so this check and the callback repeat each frame until Close or
            // OnReset stops the task.
            if (allProgress >= Proportion)
            {
                if (nowProgress >= allProgress)
                {
                    nowProgress = Proportion;
                    if (onCompleteEvent != null)
                    {
                        onCompleteEvent();
                    }
                }
            }
            yield return null;
        }

    }

    private void RefreshProgress(float p)
    {
        picSlider.fillAmount = p;
        // The percentage is truncated, e.g. 0.456 shows (45%).
        lblSlider.text = string.Format("({0}%)", (int)(p * 100));
    }

    protected override void Close()
    {
        base.Close();
        onCompleteEvent = null;
        if (loadTask != null)
        {
            loadTask.Stop();
        }
    }
}
