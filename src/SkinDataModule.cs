using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// The skins of Skin_Item. Owned skins and the equipped one are kept in PlayerPrefs
/// ("SkinHave_&lt;id&gt;", "SkinEquip"); the first skin is owned and worn from the start.
/// </summary>
public class SkinDataModule
{
    internal const string EquipKey = "SkinEquip";

    public SkinDataModule()
    {
        ListData = new List<SkinDataItem>();
        foreach (Skin_Item item in DataModuleManger.Models.GetSkin_ItemModelInstance().GetAllElements())
        {
            ListData.Add(new SkinDataItem(item, this));
        }
    }

    public List<SkinDataItem> ListData { get; private set; }

    public int HaveCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < ListData.Count; i++)
            {
                if (ListData[i].IsHave)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// The equipped skin; the first skin until another is equipped.
    /// </summary>
    public SkinDataItem EquipSkin
    {
        get
        {
            int id = PlayerPrefsTools.GetData(EquipKey, ListData[0].DataTemp.ID);
            for (int i = 0; i < ListData.Count; i++)
            {
                if (ListData[i].DataTemp.ID == id)
                {
                    return ListData[i];
                }
            }
            return ListData[0];
        }
    }

    /// <summary>
    /// Unlocks a random skin not yet owned and raises "GetNewSkin" with it; null when all are owned.
    /// </summary>
    public SkinDataItem GetRandomData
    {
        get
        {
            List<SkinDataItem> list = ListData.FindAll(item => !item.IsHave);
            if (list.Count == 0)
            {
                return null;
            }
            SkinDataItem skin = list[UnityEngine.Random.Range(0, list.Count)];
            PlayerPrefsTools.SetData(SkinDataItem.HaveKey + skin.DataTemp.ID, true);
            EventManager.Call("GetNewSkin", skin);
            return skin;
        }
    }

    /// <summary>
    /// Wears an owned skin and raises "EquipSkinChange" with it.
    /// </summary>
    public void OnEquipSkin(SkinDataItem skin)
    {
        if (!skin.IsHave)
        {
            return;
        }
        skin.IsEquip = true;
        EventManager.Call("EquipSkinChange", skin);
    }
}

/// <summary>
/// One skin. dicSkillbuff holds its SkillBuff column "type:value,type:value" (PlayerSkillType
/// values) added to the player's skills while it is worn.
/// </summary>
public class SkinDataItem
{
    internal const string HaveKey = "SkinHave_";

    private readonly SkinDataModule module;

    public SkinDataItem(Skin_Item dataTemp, SkinDataModule module)
    {
        DataTemp = dataTemp;
        this.module = module;
        dicSkillbuff = new Dictionary<PlayerSkillType, float>();
        foreach (string pair in dataTemp.SkillBuff.Split(','))
        {
            string[] kv = pair.Split(':');
            if (kv.Length == 2)
            {
                dicSkillbuff[(PlayerSkillType)(int)kv[0].ToDouble()] = (float)kv[1].ToDouble();
            }
        }
    }

    public Skin_Item DataTemp { get; private set; }

    public Dictionary<PlayerSkillType, float> dicSkillbuff { get; private set; }

    public bool IsHave
    {
        get
        {
            return module.ListData[0] == this || PlayerPrefsTools.GetData(HaveKey + DataTemp.ID, false);
        }
    }

    /// <summary>
    /// Setting true makes this the equipped skin (without the event; see OnEquipSkin).
    /// </summary>
    public bool IsEquip
    {
        get
        {
            return module.EquipSkin == this;
        }

        set
        {
            if (value)
            {
                PlayerPrefsTools.SetData(SkinDataModule.EquipKey, DataTemp.ID);
            }
        }
    }
}
