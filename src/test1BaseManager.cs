/*
 * Holds rows with an item ID, attack and defense read from a versioned binary table, keyed by the
 * row's key string. Load fills the dictionary, and Find and Get read it.
 */
using System;
using System.Collections.Generic;


//test1表
public class test1Base
{
    public readonly uint itemID;//装备ID
    public readonly uint atk;//攻击力
    public readonly float def;//防御力
    
}


public class test1BaseManager : Singleton<test1BaseManager>
{
    private Dictionary<string, test1Base> m_dataList = new Dictionary<string, test1Base>();
    private readonly long version = 131551291707067448;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public test1Base Get(int index)
    {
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
    public test1Base Find(uint key1, uint key2 = 0, uint key3 = 0)
    {
		// Takes at most three uint parts, with 0 as the unused marker: Find(4, 0, 2) looks up
		// "42", and 0 cannot be given as a real later part.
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
		// Fails unless the file's first string equals this manager's version number as text.
		return TableUtility.instance.Load<test1Base>(path, ref m_dataList, version.ToString());
    }
}
