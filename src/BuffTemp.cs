/*
 * Describes one buff template and converts it to and from a comma-separated record of nine fields:
 * id, name, type, execute type, a '-'-joined list of covered template ids, delay, duration,
 * interval and value. GetData writes and logs the record, and SetData reads the fields back in the
 * same order. Floats use the invariant culture, so a '.' decimal point is written and read
 * whatever the locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// BuffTemplate
/// </summary>
public class BuffTemp
{
    /// <summary>
    /// buff模板Id
    /// </summary>
    public int tempID;

    /// <summary>
    /// buff名称
    /// </summary>
    public string buffName;

    /// <summary>
    /// buff类型
    /// </summary>
    public BuffType buffType;

    /// <summary>
    /// 执行方式
    /// </summary>
    public BuffExecuteType buffExecuteType;

    /// <summary>
    /// 覆盖 buff
    /// </summary>
    public List<int> listCoverBuff = new List<int>();
    
    /// <summary>
    /// 延时时间
    /// </summary>
    public float delay;

    /// <summary>
    /// 持续时间
    /// </summary>
    public float duration;

    /// <summary>
    /// 间隔时间
    /// </summary>
    public float interval;

    /// <summary>
    /// buff 数值
    /// </summary>
    public float buffValue;

    public BuffTemp()
    {
    }

    /// <summary>
    /// SetData throws when the record has fewer than nine fields or a number field fails to parse.
    /// </summary>
    public BuffTemp(string data)
    {
        SetData(data);
    }
    
    /// <summary>
    /// Copies the cover ids into this instance's own list, so editing one template's list leaves
    /// the other unchanged.
    /// </summary>
    public BuffTemp(BuffTemp buffTemp)
    {
        tempID = buffTemp.tempID;
        buffName = buffTemp.buffName;
        buffType = buffTemp.buffType;
        buffExecuteType = buffTemp.buffExecuteType;
        listCoverBuff.AddRange(buffTemp.listCoverBuff);
        delay = buffTemp.delay;
        duration = buffTemp.duration;
        interval = buffTemp.interval;
        buffValue = buffTemp.buffValue;
    }

    public string GetData()
    {
        string str = string.Empty;

        //buff模板ID
        str += tempID + ",";
        //buff名称
        str += buffName + ",";
        //buff类型
        str += (int)buffType + ",";
        //执行方式
        str += (int)buffExecuteType + ",";
        //覆盖buff
        string coverBuffStr = string.Empty;
        // Joins the ids with '-' and no trailing separator; for example, [3, 7] gives "3-7", and
        // an empty list gives an empty field.
        for (int i = 0; i < listCoverBuff.Count; i++)
        {
            if (i == listCoverBuff.Count - 1)
            {
                coverBuffStr += listCoverBuff[i];
            }
            else
            {
                coverBuffStr += listCoverBuff[i] + "-";
            }
        }

        str += coverBuffStr + ",";
        //延时时间
        str += delay.ToString(CultureInfo.InvariantCulture) + ",";
        //持续时间
        str += duration.ToString(CultureInfo.InvariantCulture) + ",";
        //间隔时间
        str += interval.ToString(CultureInfo.InvariantCulture) + ",";
        //buff数值 
        str += buffValue.ToString(CultureInfo.InvariantCulture);
        
        Debug.Log(str);
        return str;
    }

    public void SetData(string data)
    {
        //以“,”分割一次
        string[] res = data.Split(',');

        //buff模板ID
        tempID = int.Parse(res[0]);

        //buff名称
        buffName = res[1];

        //buff类型
        buffType = (BuffType)int.Parse(res[2]);

        //执行方式
        buffExecuteType = (BuffExecuteType)int.Parse(res[3]);

        //覆盖buff,这里需要以“-”切
        string[] coverBuffStr = res[4].Split('-');
        // Clearing first means a repeated SetData call replaces the cover list rather than
        // appending to it.
        listCoverBuff.Clear();
        for (int i = 0; i < coverBuffStr.Length; i++)
        {
            // Skipping empty pieces means an empty cover field yields no ids instead of a parse
            // error.
            if (!string.IsNullOrEmpty(coverBuffStr[i]))
            {
                listCoverBuff.Add(int.Parse(coverBuffStr[i]));
            }
        }

        //延时时间
        delay = float.Parse(res[5], CultureInfo.InvariantCulture);

        //持续时间
        duration = float.Parse(res[6], CultureInfo.InvariantCulture);

        //间隔时间
        interval = float.Parse(res[7], CultureInfo.InvariantCulture);

        //buff数值
        buffValue = float.Parse(res[8], CultureInfo.InvariantCulture);
    }
}
