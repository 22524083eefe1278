/*
 * Holds exchange and top-up tier rows, each pairing a consumed type and amount with an obtained
 * type and amount, read from a versioned binary table. Load fills the private dictionary, and Find
 * and Get are the only read paths; both return null on a miss.
 */
using System;
using System.Collections.Generic;


//兑换与充值档次档位表
public class SwapBase
{
    public readonly int ID;//ID
    public readonly int ObtainType;//获得类型ID
    public readonly int ConsumeType;//消耗类型ID
    public readonly int Consume;//消耗数量
    public readonly int Obtain;//获得数量
    
}


public class SwapBaseManager : Singleton<SwapBaseManager>
{
    private Dictionary<string, SwapBase> m_dataList = new Dictionary<string, SwapBase>();
    /// <summary>
    /// Must equal the first string of the file; a table written with another version stamp will not
    /// load until this matches.
    /// </summary>
    private readonly long version = 131663775125657084;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public SwapBase Get(int index)
    {
        // Linear walk: index 3 takes four steps through Values, so calling Get for every index
        // from 0 to Size-1 costs quadratic time.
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
    public SwapBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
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

    /// <param name="key1">Src:ID  Type:int</param>
    public SwapBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
    {
		// Empty strings mark unused parts and are skipped, so Find("1", "", "2") looks up "12".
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
		return TableUtility.instance.Load<SwapBase>(path, ref m_dataList, version.ToString());
    }
}
