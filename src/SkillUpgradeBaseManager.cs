/*
 * Holds the skill upgrade rows read from a binary table, keyed by the key string the loader reads
 * for each row. Load fills the dictionary through TableUtility, which sets the readonly fields by
 * reflection. Find and Get only read the dictionary and return null until a load has added rows.
 */
using System;
using System.Collections.Generic;

public class SkillUpgradeBaseManager : Singleton<SkillUpgradeBaseManager>
{
    private Dictionary<string, SkillUpgradeBase> m_dataList = new Dictionary<string, SkillUpgradeBase>();
    /// <summary>
    /// Compared, as decimal text, with the version string at the head of the file; any mismatch
    /// makes Load return false.
    /// </summary>
    private readonly long version = 131663775125247061;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public SkillUpgradeBase Get(int index)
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

    /// <param name="key1">Src:ItemID  Type:int</param>
    public SkillUpgradeBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
		// Keys are joined with no separator, so Find(1, 23) and Find(12, 3) both look up "123"; -1
		// means unused, so it cannot be a real later key.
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

    /// <param name="key1">Src:ItemID  Type:int</param>
    public SkillUpgradeBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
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
		// A key already in the dictionary is skipped, so loading twice keeps the first rows.
		return TableUtility.instance.Load<SkillUpgradeBase>(path, ref m_dataList, version.ToString());
    }
}
