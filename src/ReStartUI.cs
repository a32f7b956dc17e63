/*
 * Shows a countdown panel with restart and quit buttons. Quit stops any countdown task, closes the
 * panel and moves the game to the End state. Restart closes the panel and starts the countdown
 * task through TaskManager; the task updates lblTime once a second and, at zero, closes the panel
 * and moves the game to End as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReStartUI : UIBase
{
    Button btnReStart;
    Button btnQuit;
    Text lblTime;
    TaskManager.TaskState task;
    private float closeTime;
    /// <summary>
    /// One wait object is reused for every tick of the countdown.
    /// </summary>
    private WaitForSeconds _waitForSeconds = new WaitForSeconds(1f);
    protected override void InitView()
    {
        base.InitView();
        btnReStart = GetChildElement<Button>("btnReStart").SetBtnFunc(OnBtnReStartClick);
        btnQuit = GetChildElement<Button>("btnQuit").SetBtnFunc(OnBtnQuitClick);
        lblTime = GetChildElement<Text>("lblTime");
    }
    protected override void Open()
    {
        base.Open();
        // Reset on every open; the countdown reads and decrements this field, so each opening
        // starts again from 5.
        closeTime = 5;
        lblTime.text = closeTime.ToString();
    }

    private void OnBtnReStartClick()
    {
        // A task that is no longer running may have spent its countdown, so a new one is created;
        // the countdown reads the shared closeTime field.
        if (task == null || !task.Running)
        {
            task = TaskManager.CreateTask(YieldClose());
        }
        task.Start();
        UIManager.getInstance.Close<ReStartUI>(null);
    }

    private void OnBtnQuitClick()
    {
        if(task != null)
        {
            task.Stop();
        }
        UIManager.getInstance.Close<ReStartUI>(null);
        GameManager.Instance.ChangeState(GameState.End);
    }

    protected override void Close()
    {
        base.Close();
    }

    IEnumerator YieldClose()
    {
        // Counts whole seconds: from 5 it waits five times, showing 4, 3, 2, 1 and 0, then leaves
        // the loop.
        while (closeTime > 0)
        {
            yield return _waitForSeconds;
            closeTime--;
            lblTime.text = closeTime.ToString();
        }
        UIManager.getInstance.Close<ReStartUI>(null);
        GameManager.Instance.ChangeState(GameState.End);
    }
}
