/*
 * Maps UI window rows to a sorting order, loaded from a versioned binary table. Load must run
 * first, because it adds the rows to the dictionary that Size, Get and Find read. Until then every
 * lookup misses and returns null.
 */
using System;
using System.Collections.Generic;


//UI分层管理表
public class SortingOrderBase
{
    /// <summary>
    /// Set by reflection from the table, so the name must stay exactly as the file's name list
    /// spells it.
    /// </summary>
    public readonly string windowName;
    public readonly int SortingOrder;
    
}


public class SortingOrderBaseManager : Singleton<SortingOrderBaseManager>
{
    private Dictionary<string, SortingOrderBase> m_dataList = new Dictionary<string, SortingOrderBase>();
    private readonly long version = 131663775125407070;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public SortingOrderBase Get(int index)
    {
        // Steps through the values in the dictionary's enumeration order, so index 0 is the first
        // value visited. Each call costs up to Count steps, and an out-of-range index returns
        // null.
        if(index > -1 && index < m_dataList.Count)
        {
            int i = 0;
            foreach(var item in  m_dataList.Values)
            {
                if(index == i)
                {
                    return item;
                }
                ++i;

            }
        }
        
        return null;

    }

    /// <param name="key1">Src:windowName  Type:string</param>
    public SortingOrderBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
		// An int key is turned into its decimal text, so Find(5) looks up the string key "5".
		string keytemp = key1.ToString();
        if (key2 != -1)
            keytemp += key2.ToString();
        if (key3 != -1)
            keytemp += key3.ToString();
        if (key4 != -1)
            keytemp += key4.ToString();
		if(m_dataList.ContainsKey(keytemp))
			return m_dataList[keytemp];
		
		return null;
	}

    /// <param name="key1">Src:windowName  Type:string</param>
    public SortingOrderBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
    {
		string keytemp = key1.ToString();
        if (key2 != string.Empty)
            keytemp += key2.ToString();
        if (key3 != string.Empty)
            keytemp += key3.ToString();
        if (key4 != string.Empty)
            keytemp += key4.ToString();
		if(m_dataList.ContainsKey(keytemp))
			return m_dataList[keytemp];
		
		return null;
	}
    
    public bool Load(string path)
    {
		return TableUtility.instance.Load<SortingOrderBase>(path, ref m_dataList, version.ToString());
    }
}
