/*
 * Holds sound setting rows (path, delay, volume) from a versioned binary table, keyed by each
 * row's key string. TableUtility fills the dictionary on Load. Find builds a string key from up to
 * four parts, and Get walks the values by position.
 */
using System;
using System.Collections.Generic;


//游戏音效配置表
public class SoundConfigBase
{
    public readonly int ID;//id
    public readonly string Desc;//描述
    public readonly string Sound;//音效路径
    /// <summary>
    /// Read with ReadFloat only when the file's type list names this column float; a type that does
    /// not match the field makes the reflection set throw and the whole load fail.
    /// </summary>
    public readonly float Delay;//延迟播放
    public readonly float Volume;//音量
    
}


public class SoundConfigBaseManager : Singleton<SoundConfigBaseManager>
{
    private Dictionary<string, SoundConfigBase> m_dataList = new Dictionary<string, SoundConfigBase>();
    private readonly long version = 131663775125557078;
    
    public int Size
    {
        get{ return m_dataList.Count; }
    }

    /// <summary>
    /// O(n)
    /// </summary>
    /// <param name="index"> [0-Count)</param>
    public SoundConfigBase Get(int index)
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

    /// <param name="key1">Src:ID  Type:int</param>
    public SoundConfigBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
		// Example: Find(3) looks up "3" and Find(3, 7) looks up "37"; any key of -1 after the
		// first is dropped.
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
    public SoundConfigBase Find(string key1, string key2 = "", string key3 = "", string key4 = "")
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
		// False on a version mismatch or any read error; rows added before the error stay in the
		// dictionary.
		return TableUtility.instance.Load<SoundConfigBase>(path, ref m_dataList, version.ToString());
    }
}
