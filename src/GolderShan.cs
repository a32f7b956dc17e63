/*
 * While IsGolden is true, sweeps the material's "_Size" float back and forth between shanValueMin
 * and shanValueMax at shanValueSpeed per second, flipping the speed's sign at each bound. When
 * IsGolden is false, Update returns early and the value stays where it stopped.
 */
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 闪烁效果
/// </summary>
public class GolderShan : MonoBehaviour {

    /// <summary>
    /// 闪现速度
    /// </summary>
    public float shanValueSpeed = 1;
    /// <summary>
    /// 闪烁值（初始）
    /// </summary>
    float shanValue;
    /// <summary>
    /// 闪烁值(最小)
    /// </summary>
    [Range(0, 5)]
    public float shanValueMin = 0.3f;
    /// <summary>
    /// 闪烁值(最大)
    /// </summary>
    [Range(0, 5)]
    public float shanValueMax = 0.7f;
    /// <summary>
    /// 闪烁物体的渲染器
    /// </summary>
    public MeshRenderer mesh;
    /// <summary>
    /// 是否是黄金暴击
    /// </summary>
    bool isGolden;

    private void Awake()
    {
        shanValue = shanValueMin;
        // Replaces any renderer assigned in the Inspector with the one on this object.
        mesh = GetComponent<MeshRenderer>();
    }

    public bool IsGolden { get => isGolden; set => isGolden = value; }

    private void Update()
    {
        if (!IsGolden)
            return;
        shanValue += Time.deltaTime * shanValueSpeed;
        if (shanValue > shanValueMax)
        {
            shanValue = shanValueMax;
            shanValueSpeed *= -1;
        }
        else if (shanValue < shanValueMin)
        {

            shanValue = shanValueMin;
            shanValueSpeed *= -1;
        }
        //设置闪动值
        mesh.material.SetFloat("_Size", shanValue);
    }
}
