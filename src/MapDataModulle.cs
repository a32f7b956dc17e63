using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// The map sections of MapData_Item, in table order.
/// </summary>
public class MapDataModulle
{
    private readonly List<MapDataItem> listData = new List<MapDataItem>();

    public MapDataModulle()
    {
        foreach (MapData_Item item in DataModuleManger.Models.GetMapData_ItemModelInstance().GetAllElements())
        {
            listData.Add(new MapDataItem(item));
        }
    }

    /// <summary>
    /// The sections that start below this distance, i.e. that a run of this length reaches.
    /// </summary>
    public List<MapDataItem> GetDataArray(int distance)
    {
        return listData.FindAll(item => item.DataTemp.MinDistance < distance);
    }
}

/// <summary>
/// One map section. ObsRandom is "type:weight,type:weight" (ObsType values); GoldenTotal is
/// "min,max" with max exclusive, as MapControl draws it.
/// </summary>
public class MapDataItem
{
    private readonly List<KeyValuePair<ObsType, int>> listObsWeight = new List<KeyValuePair<ObsType, int>>();
    private readonly int totalWeight;

    public MapDataItem(MapData_Item dataTemp)
    {
        DataTemp = dataTemp;
        foreach (string pair in dataTemp.ObsRandom.Split(','))
        {
            string[] kv = pair.Split(':');
            int weight = kv.Length == 2 ? (int)kv[1].ToDouble() : 0;
            if (weight > 0)
            {
                listObsWeight.Add(new KeyValuePair<ObsType, int>((ObsType)(int)kv[0].ToDouble(), weight));
                totalWeight += weight;
            }
        }
        string[] golden = dataTemp.GoldenTotal.Split(',');
        GoldenTotalRange = new int[] { (int)golden[0].ToDouble(), (int)golden[golden.Length - 1].ToDouble() };
    }

    public MapData_Item DataTemp { get; private set; }

    public int[] GoldenTotalRange { get; private set; }

    /// <summary>
    /// How many obstacles of each type the section gets: Density obstacles, each type drawn at
    /// random by the ObsRandom weights.
    /// </summary>
    public Dictionary<ObsType, int> GetObsInfo()
    {
        Dictionary<ObsType, int> dicObs = new Dictionary<ObsType, int>();
        for (int i = 0; i < (int)DataTemp.Density && totalWeight > 0; i++)
        {
            int roll = UnityEngine.Random.Range(0, totalWeight);
            for (int j = 0; j < listObsWeight.Count; j++)
            {
                roll -= listObsWeight[j].Value;
                if (roll < 0)
                {
                    ObsType obsType = listObsWeight[j].Key;
                    int count;
                    dicObs.TryGetValue(obsType, out count);
                    dicObs[obsType] = count + 1;
                    break;
                }
            }
        }
        return dicObs;
    }
}
