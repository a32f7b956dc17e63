/*
 * Runs the level track. While the player runs, the MapItem tiles scroll toward negative z, and the
 * tile the player is not on is snapped one length past the current one. Obstacles are spread over
 * per-section cell grids, and a random subset of them is flagged golden. Distance markers and
 * extra scene segments are laid out along the run. InitGameMap depends on Init having recorded
 * PlayerStartPos and moved ObsParent. When the game state turns to End, everything spawned is
 * tracked and released, while the section grids in dicRange survive between runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


/// <summary>
/// 关卡控制
/// </summary>
public class MapControl : SingletonMono<MapControl>
{
    /// <summary>
    /// The z spacing used for chaining: the idle tile and every LoadMap segment are placed this far
    /// beyond the previous one.
    /// </summary>
    [Header("单个地图长度")]
    public float MapItemLength = 35;

    /// <summary>
    /// These tiles scroll and leapfrog. GetMapItem sorts them by whether PlayerPoint's z lies
    /// inside their start-to-end span.
    /// </summary>
    [Header("地图列表")]
    public MapItem[] MapArray = new MapItem[2];

    public Transform PlayerPoint;
    public Transform ResultPoint;

    [Header("障碍点")]
    public Transform ObsParent;

    
    /// <summary>
    /// Together with MaxXRange, this sets the world x span that obstacle grids are divided into.
    /// </summary>
    [Header("X轴边缘")]
    public Transform MinXRange;

    [Header("X轴边缘")]
    public Transform MaxXRange;

    /// <summary>
    /// Gives the cell width in x and the cell depth in z for obstacle grids. The depth is stretched
    /// per grid so whole rows fill the span, but the width is not.
    /// </summary>
    public Vector2 CellSize = new Vector2(0.9f, 1);

    public GameObject GuideAnimationParent;

    public Transform SceneParent;

    /// <summary>
    /// One grid cell: its row-major index, isSelect once an obstacle has claimed it, and its
    /// corners stored as (x, z) pairs.
    /// </summary>
    class RangeInfo
    {
        public int index;
        public bool isSelect;
        public Vector2 minPos;
        public Vector2 maxPos;
    }

    private List<ObsBase> listAllObs = new List<ObsBase>();
    private List<Transform> listMap = new List<Transform>();
    /// <summary>
    /// Section grids keyed by map data ID. They are kept across runs and rebuilt only after
    /// maxDistance changes.
    /// </summary>
    private Dictionary<int, List<RangeInfo>> dicRange = new Dictionary<int, List<RangeInfo>>();
    private List<PromptItem> listDis = new List<PromptItem>();
    /// <summary>
    /// Working copy of CellSize whose y gets stretched. Each grid build reloads it from CellSize
    /// first, so one grid's stretch never carries into the next.
    /// </summary>
    private Vector2 cellSize;
    private Vector3 PlayerStartPos;

    public ObsDataModule ObsDataModule
    {
        get
        {
            if (obsDataModule == null)
            {
                obsDataModule = DataModuleManger.GetDataModule<ObsDataModule>();
            }
            return obsDataModule;
        }
    }
    private ObsDataModule obsDataModule;

    /// <summary>
    /// The PlayerInfo.MaxDistance that the cached grids were built for. It also clips each
    /// section's far end.
    /// </summary>
    private int maxDistance;

    private TaskManager.TaskState taskResultTween;

    /// <summary>
    /// Golden zone bounds in z, set by LoadGoldenReward. GoldenEndZ always lies below GoldenStartZ.
    /// </summary>
    private float GoldenStartZ;
    private float GoldenEndZ;

    public void Init()
    {
        // This subscription is what lets the End state trigger the cleanup in OnGameEnd.
        EventManager.Add("OnGameStateChange", OnGameStateChange);

        // Obstacles are placed by localPosition under ObsParent, so this puts their origin at the
        // player's start point.
        ObsParent.position = PlayerPoint.position;

        PlayerControl.Instance.Init();

        PlayerStartPos = PlayerPoint.position;
    }

    /// <summary>
    /// Returns the first tile whose IsCurrMap result equals the flag, or null if none matches. With
    /// two tiles and the player inside one, passing false yields the other tile.
    /// </summary>
    private MapItem GetMapItem(bool isCurrMap)
    {
        for (int i = 0; i < MapArray.Length; i++)
        {
            if (IsCurrMap(MapArray[i]) == isCurrMap)
            {
                return MapArray[i];
            }
        }
        return null;
    }

    protected override void Update()
    {
        base.Update();
        CheckSceneScroll();
        if (PlayerPoint != null)
        {
            if (PlayerControl.Instance.ActorState == ActorState.Run)
            {
                // While the player is within 105 units of the current tile's end, the other tile
                // is snapped one MapItemLength past the current tile every frame, so it stays
                // attached as both scroll. For example, a current tile at z 20 puts the other at z
                // 55.
                MapItem mapItem = GetMapItem(true);
                Vector3 pos = mapItem.transform.position;
                float d = GetPlayerByMapDistance(mapItem, true);
                if (d <= 105)
                {
                    float newZ = pos.z + MapItemLength;
                    GetMapItem(false).SetPosition(newZ);
                }
            }
        }

        // The golden reward ends once the player point's z drops below GoldenEndZ + 20. The flag
        // is cleared first, so the view shows only once per reward.
        if (PlayerControl.Instance.IsGoldenReward)
        {
            if (PlayerPoint.position.z < (GoldenEndZ + 20))
            {
                PlayerControl.Instance.IsGoldenReward = false;
                UIManager.getInstance.GetView<BattleUI>().ShowGoldenView();
            }
        }
    }

    /// <summary>
    /// Acts only in the Run state, and the offset is this frame's distance. For example, speed 10
    /// at deltaTime 0.02 moves every tile by -0.2 in z. The listMap segments are not moved here.
    /// </summary>
    private void CheckSceneScroll()
    {        
        float offsetZ = 0;
        var playerState = PlayerControl.Instance.ActorState;
        switch (playerState)
        {
            case ActorState.Run:
                offsetZ = PlayerControl.Instance.ActorRunSpeed * Time.deltaTime * -1;
                break;
            default:
                return;
        }

        for (int i = 0; i < MapArray.Length; i++)
        {
            MapArray[i].Move(offsetZ);
        }
    }

    /// <summary>
    /// Returns the absolute z gap from PlayerPoint to the tile's EndPoint when isForward is true,
    /// otherwise to its StartPoint.
    /// </summary>
    private float GetPlayerByMapDistance(MapItem map,bool isForward)
    {
        float distance = 0;
        if (isForward)
        {
            distance = Mathf.Abs(PlayerPoint.position.z - map.EndPoint.position.z);
        }
        else
        {
            distance = Mathf.Abs(PlayerPoint.position.z - map.StartPoint.position.z);
        }
        return distance;
    }

    /// <summary>
    /// The span is half-open (start &lt;= z &lt; end), so at a shared boundary only the tile that
    /// starts there counts as current.
    /// </summary>
    private bool IsCurrMap(MapItem map)
    {
        if (PlayerPoint.position.z >= map.StartPoint.position.z)
        {
            if (PlayerPoint.position.z < map.EndPoint.position.z)
            {
                return true;
            }
        }
        return false;
    }


    #region 游戏地图加载

    /// <summary>
    /// 加载地图配置数据
    /// </summary>
    public void InitGameMap()
    {
        // LoadObs reads the actor's z to position its grids, and LoadDistanceItem relies on the
        // PlayerStartPos set in Init.
        LoadMap();
        LoadObs();
        LoadDistanceItem();
    }

    private void LoadObs()
    {
        // A clipped grid's extent depends on maxDistance, so the cache holds only while it stays.
        if (maxDistance != PlayerInfo.MaxDistance)
        {
            dicRange.Clear();
        }
        //清理整个列表数据
        foreach (KeyValuePair<int, List<RangeInfo>> item in dicRange)
        {
            // Cached grids are kept, but every cell is freed so a new run can claim it again.
            for (int i = 0; i < item.Value.Count; i++)
            {
                item.Value[i].isSelect = false;
            }
        }
        //根据玩家解锁的区域加载障碍物对象
        maxDistance = PlayerInfo.MaxDistance;
        // Loads each section reached within maxDistance, then places that section's obstacles and
        // marks a golden subset.
        List<MapDataItem> mapDataArray = DataModuleManger.GetDataModule<MapDataModulle>().GetDataArray(maxDistance);
        List<ObsDataItem> obsArray = null;
        for (int i = 0; i < mapDataArray.Count; i++)
        {
            MapDataItem data = mapDataArray[i];
            // Integer Random.Range excludes its upper bound, so a range of [2, 5] gives 2 to 4.
            // The Density cap then applies: a density of 3 turns a 4 into 3.
            int golden = UnityEngine.Random.Range(data.GoldenTotalRange[0], data.GoldenTotalRange[1]);
            if (golden > data.DataTemp.Density)
            {
                golden = (int)data.DataTemp.Density;
            }
            // tempList holds only this section's obstacles, so golden picks stay within the
            // section.
            List<ObsBase> tempList = new List<ObsBase>();
            foreach (KeyValuePair<ObsType, int> obs in data.GetObsInfo())
            {
                for (int j = 0; j < obs.Value; j++)
                {
                    // A template is drawn at random, per obstacle, from all templates of that
                    // type.
                    obsArray = this.ObsDataModule.GetDataArray(obs.Key);
                    int randomIndex = UnityEngine.Random.Range(0, obsArray.Count);
                    ObsDataItem dataObs = obsArray[randomIndex];
                    var obsItem = PoolManager.Spawn<ObsBase>(dataObs.DataTemp.PrefabName, "Prefab/Game/Obs/", Vector3.zero, ObsParent);
                    // The position is relative to ObsParent and comes from a free cell in this
                    // section's grid.
                    Vector3 obsPos = GetObsRandomPos(data, obsItem);
                    obsItem.transform.localPosition = obsPos;
                    obsItem.transform.localRotation = Quaternion.identity;
                    obsItem.Init(dataObs);
                    listAllObs.Add(obsItem);
                    tempList.Add(obsItem);
                }
            }
            List<ObsBase> goldenList = new List<ObsBase>();
            // Each pick is removed from tempList, so no obstacle is chosen twice.
            for (int g = 0; g < golden; g++)
            {
                int randItem = UnityEngine.Random.Range(0, tempList.Count);
                goldenList.Add(tempList[randItem]);
                tempList.RemoveAt(randItem);
            }
            for (int g1 = 0; g1 < goldenList.Count; g1++)
            {
                goldenList[g1].IsGolden = true;
            }
        }
        obsArray = null;
    }

    /// <summary>
    /// Builds a section's grid on first use, then claims a random free cell and returns a point
    /// inside it.
    /// </summary>
    private Vector3 GetObsRandomPos(MapDataItem mapData, ObsBase obsItem)
    {
        List<RangeInfo> rangeList;
        if (dicRange.ContainsKey(mapData.DataTemp.ID))
        {
            rangeList = dicRange[mapData.DataTemp.ID];
        }
        else
        {
            // Resets the working size so the stretch below starts from CellSize.
            cellSize = CellSize;
            float end = mapData.DataTemp.MaxDistance;
            float start = mapData.DataTemp.MinDistance;
            rangeList = new List<RangeInfo>();
            // The far end is clipped to maxDistance, which is why cached grids depend on that
            // value.
            if (end > maxDistance)
            {
                end = maxDistance;
            }
            float areaDis = end - start;
            // Rows along z are floored, then the cell depth is stretched to fill the span exactly.
            // For example, a section from 100 to 150 clipped at 130 gives 30 rows of depth 1. A
            // width of 4 gives rowCount 4 cells of 0.9, leaving 0.4 unused at the max x edge.
            int colCount = (int)(areaDis / cellSize.y);
            cellSize.y = areaDis / colCount;
            float areaWidth = MaxXRange.position.x - MinXRange.position.x;
            int rowCount = (int)(areaWidth / cellSize.x);
            int totalCount = colCount * rowCount;
            for (int i = 0; i < totalCount; i++)
            {
                RangeInfo tempRange = new RangeInfo();
                tempRange.index = i;
                // The layout is row-major: i % rowCount picks the position across x, and i /
                // rowCount picks the row in z. With rowCount 4, cell 7 spans x from MinX + 2.7 to
                // MinX + 3.6 and z from actor + 101 to actor + 102 in the example above.
                float minx = MinXRange.position.x + cellSize.x * (i % rowCount);
                float maxx = MinXRange.position.x + cellSize.x * ((i % rowCount) + 1);
                // z is offset from the actor's z at build time, and cached grids keep that
                // position.
                float minz = PlayerControl.Instance.Actor.transform.position.z + start + cellSize.y * (i / rowCount);
                float maxz = PlayerControl.Instance.Actor.transform.position.z + start + cellSize.y * ((i / rowCount) + 1);
                tempRange.minPos = new Vector2(minx, minz);
                tempRange.maxPos = new Vector2(maxx, maxz);
                rangeList.Add(tempRange);
            }
            // Clipped grids are cached too, so every obstacle of the section claims cells in one
            // grid; LoadObs drops the cache when maxDistance changes.
            dicRange[mapData.DataTemp.ID] = rangeList;
        }

        // Only unclaimed cells are candidates.
        List<RangeInfo> activeList = new List<RangeInfo>();
        for (int i = 0; i < rangeList.Count; i++)
        {
            if (!rangeList[i].isSelect)
            {
                activeList.Add(rangeList[i]);
            }
        }
        if (activeList.Count > 0)
        {
            int randomItem = UnityEngine.Random.Range(0, activeList.Count);
            activeList[randomItem].isSelect = true;
            // The point is inset from the cell edges by half the collider's x size in x and half
            // its y size in z.
            float x = UnityEngine.Random.Range(activeList[randomItem].minPos.x + 0.5f * obsItem.Collider.size.x, activeList[randomItem].maxPos.x - 0.5f * obsItem.Collider.size.x);
            float z = UnityEngine.Random.Range(activeList[randomItem].minPos.y + 0.5f * obsItem.Collider.size.y, activeList[randomItem].maxPos.y - 0.5f * obsItem.Collider.size.y);
            return new Vector3(x, 0, z);
        }
        // If every cell is already claimed, the obstacle lands at ObsParent's origin.
        return Vector3.zero;
    }

    /// <summary>
    /// Drops the first matching reference from listAllObs without destroying the obstacle, so
    /// OnGameEnd no longer calls OnDes on it. An obstacle not in the list is ignored.
    /// </summary>
    public void OnTriggerObs(ObsBase obs)
    {
        for (int i = 0; i < listAllObs.Count; i++)
        {
            if (obs == listAllObs[i])
            {
                listAllObs.RemoveAt(i);
                break;
            }
        }
    }
    #endregion

    private void OnGameStateChange(object v)
    {
        // Only the End state is handled, and other state changes are ignored.
        var gameState = GameManager.Instance.GameState;
        if (gameState == GameState.End)
        {
            OnGameEnd();
        }
    }

    private void OnGameEnd()
    {
        // dicRange is left intact, and LoadObs frees its cells on the next load.
        for (int i = 0; i < listAllObs.Count; i++)
        {
            listAllObs[i].OnDes();
        }
        listAllObs.Clear();

        for (int i = 0; i < listMap.Count; i++)
        {
            PoolManager.Despawn(listMap[i].gameObject);
        }
        listMap.Clear();

        for (int i = 0; i < listDis.Count; i++)
        {
            PoolManager.Despawn(listDis[i].gameObject);
        }
        listDis.Clear();
    }

    /// <summary>
    /// 加载地图
    /// </summary>
    private void LoadMap()
    {
        // MaxDistance divided by a float length gives a float bound. For example, 100 / 35 + 1 is
        // about 3.86, so segments 0 through 3 spawn, four in all.
        float count = (PlayerInfo.MaxDistance / MapItemLength) + 1;
        for (int i = 0; i < count; i++)
        {
            var mapItem = PoolManager.Spawn<Transform>("Scene", "Prefab/Game/Scene/", Vector3.zero, SceneParent);
            Vector3 pos;
            // The first segment chains from the tile the player is not on, and each later one from
            // the previous segment, each placed MapItemLength further in z.
            if (i == 0)
            {
                pos = GetMapItem(false).transform.position;
            }
            else
            {
                pos = listMap[i-1].transform.position;
            }
            mapItem.position = new Vector3(pos.x, pos.y, pos.z + MapItemLength);
            listMap.Add(mapItem);
        }
    }

    /// <summary>
    /// 黄金奖励生成一次性障碍物
    /// </summary>
    /// <param name="obsId"></param>
    public void LoadGoldenReward(int obsId)
    {
        int refreshNum = PlayerControl.Instance.GoldenRefreshTotal;//刷新总数
        ObsDataItem obsData = this.ObsDataModule.GetData(obsId);
        // The zone runs from 10 below the player's z down by GoldenTotalRefreshRange. For example,
        // a player at 100 with range 50 gives 90 down to 40, and Update ends the reward once the
        // player's z falls below 60.
        GoldenStartZ = PlayerPoint.position.z - 10;
        GoldenEndZ = GoldenStartZ - PlayerControl.Instance.GoldenTotalRefreshRange;
        // The loop walks backwards so RemoveAt does not shift entries not yet visited. Obstacles
        // whose world z lies inside the zone are cleared to make room.
        for (int j = listAllObs.Count-1; j >=0 ; j--)
        {
            if (listAllObs[j].transform.position.z >= GoldenEndZ)
            {
                if (listAllObs[j].transform.position.z <= GoldenStartZ)
                {
                    listAllObs[j].OnDes();
                    listAllObs.RemoveAt(j);
                }
            }
        }
        // A fresh grid is built on each call, so every cell starts free.
        List<RangeInfo> rangeList = GetListGoldenRange(GoldenStartZ, GoldenEndZ);
        for (int i = 0; i < refreshNum; i++)
        {
            var obsItem = PoolManager.Spawn<ObsBase>(obsData.DataTemp.PrefabName, "Prefab/Game/Obs/", Vector3.zero, ObsParent);
            Vector3 obsPos = GetGoldenObsRandomPos(rangeList, obsItem);
            obsItem.transform.localPosition = obsPos;
            obsItem.transform.localRotation = Quaternion.identity;
            obsItem.Init(obsData);
            // The golden flag is set after Init.
            obsItem.IsGolden = true;
            listAllObs.Add(obsItem);
        }
    }

    /// <summary>
    /// 随机分区
    /// </summary>
    private List<RangeInfo> GetListGoldenRange(float start, float end)
    {
        // Uses the same row-major layout as GetObsRandomPos, but the grid is uncached and starts
        // at world z end. colCount is floored before the depth is stretched, so a span of 30.5
        // gives 30 rows of about 1.017 each.
        cellSize = CellSize;
        float areaDis = start - end;
        float areaWidth = MaxXRange.position.x - MinXRange.position.x;
        int colCount = (int)(areaDis / cellSize.y);
        int rowCount = (int)(areaWidth / cellSize.x);
        cellSize.y = areaDis / colCount;
        int totalCount = colCount * rowCount;
        List<RangeInfo> rangeList = new List<RangeInfo>();
        for (int i = 0; i < totalCount; i++)
        {
            RangeInfo tempRange = new RangeInfo();
            tempRange.index = i;
            float minx = MinXRange.position.x + cellSize.x * (i % rowCount);
            float maxx = MinXRange.position.x + cellSize.x * ((i % rowCount) + 1);
            float minz = end + cellSize.y * (i / rowCount);
            float maxz = end + cellSize.y * ((i / rowCount) + 1);
            tempRange.minPos = new Vector2(minx, minz);
            tempRange.maxPos = new Vector2(maxx, maxz);
            rangeList.Add(tempRange);
        }
        return rangeList;
    }

    /// <summary>
    /// 找空闲分区生成障碍物
    /// </summary>
    private Vector3 GetGoldenObsRandomPos(List<RangeInfo> list, ObsBase obsItem)
    {
        List<RangeInfo> activeList = new List<RangeInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isSelect)
            {
                activeList.Add(list[i]);
            }
        }
        // Once every cell is claimed, this draws from the whole list, so extra obstacles share
        // cells instead of falling to the origin. For example, 120 cells and 150 obstacles leave
        // the last 30 in reused cells.
        int ListCount = activeList.Count == 0 ? list.Count : activeList.Count;
        int randomItem = UnityEngine.Random.Range(0, ListCount);
        var tempRange = activeList.Count == 0 ? list[randomItem] : activeList[randomItem];
        tempRange.isSelect = true;
        float x = UnityEngine.Random.Range(tempRange.minPos.x + 0.5f * obsItem.Collider.size.x, tempRange.maxPos.x - 0.5f * obsItem.Collider.size.x);
        float z = UnityEngine.Random.Range(tempRange.minPos.y + 0.5f * obsItem.Collider.size.y, tempRange.maxPos.y - 0.5f * obsItem.Collider.size.y);
        return new Vector3(x, 0, z);
    }

    /// <summary>
    /// 每250米添加一个路标提示
    /// </summary>
    private void LoadDistanceItem()
    {
        // Uses integer division: a MaxDistance of 1100 yields markers at 250, 500, 750 and 1000,
        // and none for the remainder.
        int count = PlayerInfo.MaxDistance / 250;
        Color titleColor = GameTool.HexToColor("8B8880FF");

        for (int i = 0; i < count; i++)
        {
            int end = (i + 1) * 250;
            PromptItem.PromptData promptData = new PromptItem.PromptData("-" + end +"m-", false, 100, titleColor);
            // Each marker is placed at PlayerStartPos plus its distance along world z, lifted to y
            // 1, and turned 90 degrees about x to lie flat.
            var pos = PlayerStartPos + Vector3.forward * end;
            pos = new Vector3(pos.x, 1, pos.z);
            var tempDis = PromptItem.Show(pos, null, Quaternion.Euler(new Vector3(90f, 0, 0)), promptData, 0.02f);
            listDis.Add(tempDis);
        }
    }
}
