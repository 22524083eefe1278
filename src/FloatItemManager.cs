/*
 * Creates floating pickups from prop IDs and updates them each frame. Init sets which IDs Float
 * may spawn, each at most once. ExtraFloat spawns at a given spot regardless of that list, and
 * Close shuts all items down.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatItemManager : Singleton<FloatItemManager>
{
    private int m_sortingOrder;
    public int ItemSortgingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }

    private List<int> m_useFloatItem = new List<int>();
    private List<FloatItem> m_floatItemLst = new List<FloatItem>();

    public void Init(List<int> itemList)
    {
        // A new list, so the list kept from the last Init (the caller's) is left as it is.
        m_useFloatItem = new List<int>();
        // A null list leaves no item allowed. Otherwise the caller's list itself is kept, so
        // Float's removals show in it.
        if (itemList == null)
            return;
        m_useFloatItem = itemList;
    }
    /// <summary>
    /// 加载物体
    /// </summary>
    /// <param name="id">物体ID</param>
    /// <param name="bornX">生成的X轴</param>
    /// <param name="bornY">生成的Y轴</param>
    public void LoadFloatItem(int id, int bornX = int.MaxValue, int bornY = int.MaxValue)
    {
        PropBase tbl = Singleton<PropBaseManager>.instance.Find(id, -1, -1, -1);
        if (tbl == null)
        {
            return;
        }
        string prefabname = tbl.PrefabName;
        string abName = prefabname + ".assetbundle";
        FloatItem item = new FloatItem();
        item.ID = id;
        item.abName = abName;
        // int.MaxValue in either coordinate means a random spawn position.
        if (bornX != int.MaxValue && bornY != int.MaxValue)
        {
            item.BornPos = new Vector2(bornX, bornY);
        }
        // The item is added before its prefab loads. Its OnUpdate skips movement while its object
        // is not yet present.
        m_floatItemLst.Add(item);
        Main.ResManager.LoadPrefab(abName, prefabname, item.OnLoad);

    }

    public void Update()
    {
        for (int i = 0; i < m_floatItemLst.Count; i++)
        {
            m_floatItemLst[i].OnUpdate();
        }
    }

    public void Float(int id)
    {
        //如果不包含这个类型。返回
        if (m_useFloatItem.IndexOf(id) == -1)
            return;
        // Removing the ID means later calls for it do nothing until Init runs again.
        m_useFloatItem.Remove(id);
        LoadFloatItem(id);
    }
    /// <summary>
    /// 额外掉落 死亡时掉落的物品
    /// </summary>
    public void ExtraFloat(int id, Vector2 bornPos)
    {
        Util.Log(string.Empty);
        // Coordinates are floored to whole units.
        LoadFloatItem(id, Mathf.FloorToInt(bornPos.x), Mathf.FloorToInt(bornPos.y));
    }

    public void Close()
    {
        for (int i = 0; i < m_floatItemLst.Count; i++)
        {
            m_floatItemLst[i].Close();
            m_floatItemLst[i] = null;
        }
        m_floatItemLst.Clear();
    }
}
