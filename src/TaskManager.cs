using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes on one hidden object that survives scene loads.
/// </summary>
public class TaskManager : MonoBehaviour
{
    /// <summary>
    /// One coroutine that can be started, paused and stopped from outside.
    /// </summary>
    public class TaskState
    {
        private readonly IEnumerator coroutine;
        private bool running;
        private int runId;

        public TaskState(IEnumerator coroutine)
        {
            this.coroutine = coroutine;
        }

        public bool Running
        {
            get { return running; }
        }

        /// <summary>
        /// While set, the coroutine holds at its current step.
        /// </summary>
        public bool Paused { get; set; }

        public void Start()
        {
            running = true;
            // A new id retires any earlier run of this task, so one enumerator never has two drivers.
            runId++;
            Runner.StartCoroutine(CallWrapper(runId));
        }

        public void Stop()
        {
            running = false;
        }

        private IEnumerator CallWrapper(int id)
        {
            while (running && id == runId)
            {
                if (Paused)
                {
                    yield return null;
                }
                else if (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                else
                {
                    running = false;
                }
            }
        }
    }

    private static TaskManager runner;

    private static TaskManager Runner
    {
        get
        {
            if (runner == null)
            {
                GameObject obj = new GameObject("TaskManager");
                obj.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(obj);
                runner = obj.AddComponent<TaskManager>();
            }
            return runner;
        }
    }

    public static TaskState CreateTask(IEnumerator coroutine)
    {
        return new TaskState(coroutine);
    }
}
