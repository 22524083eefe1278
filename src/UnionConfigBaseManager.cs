/*
 * Holds guild-joining settings as float parameters read from a versioned binary table, keyed by
 * each row's string key. Call Load first; Find then returns the row for a key, or null.
 */
using System;
using System.Collections.Generic;


//玩家加入公会相关配置
public class UnionConfigBase
{
    /// <summary>
    /// The key is a string, so the int overload of Find only matches rows whose key is all digits,
    /// such as "12".
    /// </summary>
    public readonly string ID;//id
    public readonly float param;
    
}


public class UnionConfigBaseManager : Singleton<UnionConfigBaseManager>
{
    private Dictionary<string, UnionConfigBase> m_dataList = new Dictionary<string, UnionConfigBase>();
    private readonly long version = 131663775125817093;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public UnionConfigBase Get(int index)
    {
        // Position follows the dictionary's enumeration order, which is not sorted by ID.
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

    /// <param name="key1">Src:ID  Type:string</param>
    public UnionConfigBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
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

    /// <param name="key1">Src:ID  Type:string</param>
    public UnionConfigBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
    {
		// key1 must be non-null; empty later parts are left out of the key.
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
		// Returns false when the version in the file header differs from this manager's version,
		// and then leaves the dictionary unchanged.
		return TableUtility.instance.Load<UnionConfigBase>(path, ref m_dataList, version.ToString());
    }
}
