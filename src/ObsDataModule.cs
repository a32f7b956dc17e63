using System.Collections.Generic;
using LocalModels.Bean;

/// <summary>
/// The obstacles of Obs_Item, by ID and by type.
/// </summary>
public class ObsDataModule
{
    private readonly List<ObsDataItem> listData = new List<ObsDataItem>();

    public ObsDataModule()
    {
        foreach (Obs_Item item in DataModuleManger.Models.GetObs_ItemModelInstance().GetAllElements())
        {
            listData.Add(new ObsDataItem(item));
        }
    }

    /// <summary>
    /// The obstacle with this ID (the last such row), or null.
    /// </summary>
    public ObsDataItem GetData(int id)
    {
        return listData.FindLast(item => item.DataTemp.ID == id);
    }

    /// <summary>
    /// Every obstacle of this type, in table order.
    /// </summary>
    public List<ObsDataItem> GetDataArray(ObsType obsType)
    {
        return listData.FindAll(item => item.ObsType == obsType);
    }
}

/// <summary>
/// One obstacle: its row, its type and its price as a number.
/// </summary>
public class ObsDataItem
{
    public ObsDataItem(Obs_Item dataTemp)
    {
        DataTemp = dataTemp;
        ObsType = (ObsType)dataTemp.ObsType;
        Price = dataTemp.Price.ToDouble();
    }

    public Obs_Item DataTemp { get; private set; }

    public ObsType ObsType { get; private set; }

    public double Price { get; private set; }
}
