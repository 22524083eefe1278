/*
 * Holds the unlock requirements for game features, each row giving a level and a role count,
 * loaded from a versioned binary table. The loader keys each row by the index string it reads
 * before the fields. Find rebuilds that string from its arguments.
 */
using System;
using System.Collections.Generic;


//系统开放要求
public class SystemLimitBase
{
    public readonly int ID;//编号
    public readonly string SystemName;//系统名称
    public readonly int OpenLevel;
    public readonly int RoleCount;//开放人物数量
    
}


public class SystemLimitBaseManager : Singleton<SystemLimitBaseManager>
{
    private Dictionary<string, SystemLimitBase> m_dataList = new Dictionary<string, SystemLimitBase>();
    private readonly long version = 131663775125797092;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public SystemLimitBase Get(int index)
    {
        // Returns null for a negative index or one at or past Size; otherwise it returns the value
        // reached after index steps of enumeration.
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

    /// <param name="key1">Src:ID  Type:int</param>
    public SystemLimitBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
		// Because the parts are joined directly, keys can collide: 1 then 11 gives "111", and so
		// does 11 then 1.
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

    /// <param name="key1">Src:ID  Type:int</param>
    public SystemLimitBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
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
		// Does not clear the dictionary first, so a later Load only adds keys that are not yet
		// present.
		return TableUtility.instance.Load<SystemLimitBase>(path, ref m_dataList, version.ToString());
    }
}
