/************************************************
 * 文件名          : LongPressTipBaseManager.cs
 * 生成时间        : 1/17/2017 3:08:57 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class LongPressTipBase
{
	public readonly string ID; // "唯一ID
	public readonly string Button; // "按钮名称
	public readonly string chinese; // "中文
	public readonly string english; // "英文
	/// <summary>
	/// pos is a list of ints; this class does not fix how many entries it has.
	/// </summary>
	public readonly List<int> pos; // "文本位置
}

public class LongPressTipBaseManager: Singleton<LongPressTipBaseManager>
{
	/// <summary>
	/// Rows keyed by the joined string. Load passes this field by ref, so the instance can change
	/// after loading.
	/// </summary>
	private Dictionary<string,LongPressTipBase> m_dataList= new Dictionary<string, LongPressTipBase>();
	private readonly long version = 131663775124046992;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Walks Values in enumeration order, so the cost grows with Size. Returns null when index is
	/// negative or not less than Size.
	/// </summary>
	public LongPressTipBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (LongPressTipBase _dataList in this.m_dataList.Values)
			{
				if (index == i)
				{
					return _dataList;
				}
				i++;
			}
		}
		return null;
	}

	public LongPressTipBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// -1 marks a part as absent and the others are concatenated as decimal text. Find(2,34)
		// and Find(23,4) both produce "234", and Find(9,-1,1) produces "91".
		string key = key1.ToString();
		if(key2 != -1) 
			key += key2.ToString();
		if(key3 != -1) 
			key += key3.ToString();
		if(key4 != -1) 
			key += key4.ToString();
		if (m_dataList.ContainsKey(key))
		{
			return m_dataList[key];
		}
		return null;
	}

	public LongPressTipBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Concatenates the non-empty parts in order, so Find("a","b","c") looks up "abc". A null
		// part throws when ToString is called on it.
		string key = key1.ToString();
 		if(key2 != string.Empty)
 			key += key2.ToString();
		if(key3 != string.Empty)
			key += key3.ToString();
		if(key4 != string.Empty)
			key += key4.ToString();
		if (m_dataList.ContainsKey(key))
		{
			return m_dataList[key];
		}
		return null;
	}

	public bool Load(string path)
	{
		// Returns the loader's success flag; the version is passed as decimal text.
		return TableUtility.instance.Load<LongPressTipBase>(path, ref m_dataList, version.ToString());
	}
}
