/*
 * Singleton that owns the buff templates and creates buff instances. ReadBuffTemp loads a text
 * asset asynchronously. On completion, each '|'-separated record is parsed into a BuffTemp and
 * stored under its template id. AddBuff builds a BuffData from a template id, or from the first
 * template of a given type, and hands it to the target's ActorBuff. CreateBuffDataId issues
 * increasing ids starting at 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : SingleBase<BuffManager>
{
    /// <summary>
    /// 存储BuffTemp的字段
    /// </summary>
    private Dictionary<int,BuffTemp> dicTemp = new Dictionary<int, BuffTemp>();

   /// <summary>
   /// 读取模板数据
   /// </summary>
   public void ReadBuffTemp(Action<float> progressCallBack)
   {
       ResourcesManager.getInstance.LoadAsync<TextAsset>("BuffDataTemp"
           ,"DataModule/",progressCallBack,ReadBuffTempComplete);
   }

   private void ReadBuffTempComplete(TextAsset data)
   {
       if (data != null)
       {
           var temps = data.text.Split('|');

           for (int i = 0; i < temps.Length; i++)
           {
               if (!string.IsNullOrEmpty(temps[i]))
               {
                   BuffTemp temp = new BuffTemp(temps[i]);
                   // Assigning through the indexer lets a later record with the same id replace an
                   // earlier one instead of throwing.
                   dicTemp[temp.tempID] = temp;
               }
           }
       }
   }

   /// <summary>
   /// 增加buff
   /// </summary>
   /// <param name="actorBuff">释放者</param>
   /// <param name="tempID">buff模板id</param>
   public void AddBuff(ActorBuff actorBuff, int tempID)
   {
       BuffData data = new BuffData(actorBuff, tempID);
       actorBuff.AddBuff(data);
   }

   /// <summary>
   /// 增加buff
   /// </summary>
   /// <param name="actorBuff">释放者</param>
   /// <param name="type">buff类型</param>
   public void AddBuff(ActorBuff actorBuff, BuffType type)
   {
       // Dictionary enumeration order is not a documented guarantee, so the first match is the
       // first one as enumerated; if no template has this type, nothing is added.
       foreach (var temp in dicTemp)
       {
           //取第一个相同buffType的模板
           if (temp.Value.buffType == type)
           {
               AddBuff(actorBuff, temp.Key);
               break;
           }
       }
   }

   /// <summary>
   /// 移除buff
   /// </summary>
   /// <param name="actorBuff"></param>
   /// <param name="buffId"></param>
   public void RemoveBuff(ActorBuff actorBuff, long buffId)
   {
       actorBuff.RemoveBuff(buffId);
   }

   /// <summary>
   /// 获取 buff模板
   /// </summary>
   public BuffTemp GetBuffTemp(int tempID)
   {
       if (dicTemp.ContainsKey(tempID))
       {
           return dicTemp[tempID];
       }

       return null;
   }

   private long lastBuffDataId;

   /// <summary>
   /// 生成buff数据唯一ID
   /// </summary>
   /// <returns></returns>
   public long CreateBuffDataId()
   {
       return ++lastBuffDataId;
   }
}
