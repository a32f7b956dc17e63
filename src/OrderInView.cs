/*
 * Puts a nested canvas or a group of particle renderers at the referenced canvas's sorting order
 * plus orderInView, for example 10 + 5 = 15. The base class only holds the shared settings. Each
 * subclass applies the order both in OnEnable, which Unity calls before Start on first activation,
 * and in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



[RequireComponent(typeof(Canvas))]
public class CanvasOrderInView : OrderInView {


    Canvas nowCanvas;
    private void Start()
    {
        nowCanvas = this.transform.GetComponent<Canvas>();
        // A nested canvas uses its own sortingOrder only with override sorting on; Start applies
        // the order without checking IsSetOrder.
        nowCanvas.overrideSorting = true;
        nowCanvas.sortingOrder =  canvas.sortingOrder + orderInView;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        nowCanvas = this.transform.GetComponent<Canvas>();
        if(IsSetOrder)
            nowCanvas.sortingOrder = canvas.sortingOrder + orderInView;
    }
}

public class EffectOrderInView : OrderInView
{

    ParticleSystem[] eft;

    ParticleSystem[] Eft
    {
        get
        {
            if (eft == null) {

                // Collected on first use and cached, so particle systems added under this object
                // later are not re-sorted.
                eft = this.transform.GetComponentsInChildren<ParticleSystem>();
            }
                return eft;
        }
    }
    void Start()
    {

        for (int i = 0; i < Eft.Length; i++)
        {
            Eft[i].GetComponent<Renderer>().sortingOrder = canvas.sortingOrder + orderInView;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

            for (int i = 0; i < Eft.Length; i++)
            {
                Eft[i].GetComponent<Renderer>().sortingOrder = canvas.sortingOrder + orderInView;
            }
    }

}


/// <summary>
/// UI控制排序
/// </summary>
public class OrderInView : MonoBehaviour {

    /// <summary>
    /// 画布界面
    /// </summary>
    public Canvas canvas;


    /// <summary>
    /// 当前UI界面排序
    /// </summary>
    public int orderInView;
    /// <summary>
    /// 是否设置过排序
    /// </summary>
    public bool IsSetOrder = true;

    protected virtual void OnEnable()
    {
    }

}
