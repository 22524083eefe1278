/*
 * Holds rows with a single item ID field from a versioned binary table; Load adds them by key, and
 * Find or Get returns a row or null.
 */
using System;
using System.Collections.Generic;


//test表
public class testBase
{
    public readonly uint itemID;//装备ID
    
}


public class testBaseManager : Singleton<testBaseManager>
{
    private Dictionary<string, testBase> m_dataList = new Dictionary<string, testBase>();
    /// <summary>
    /// Load checks this against the file header.
    /// </summary>
    private readonly long version = 131551291707027446;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public testBase Get(int index)
    {
        // Walks the values until the counter reaches index, so the cost grows with index.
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

    /// <param name="key1">Src:itemID  Type:uint</param>
    public testBase Find(uint key1, uint key2 = 0, uint key3 = 0)
    {
		// Parts of 0 are skipped and the rest are joined as decimal text: Find(7, 10) looks up
		// "710".
		string keytemp = key1.ToString();
        if (key2 != 0)
            keytemp += key2.ToString();
        if (key3 != 0)
            keytemp += key3.ToString();
		if(m_dataList.ContainsKey(keytemp))
			return m_dataList[keytemp];
		
		return null;
	}
    
    public bool Load(string path)
    {
		return TableUtility.instance.Load<testBase>(path, ref m_dataList, version.ToString());
    }
}
