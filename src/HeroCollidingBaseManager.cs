/************************************************
 * 文件名          : HeroCollidingBaseManager.cs
 * 生成时间        : 1/16/2017 1:22:57 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class HeroCollidingBase
{
	public readonly int RoleID; // "roleId
	public readonly float height; // "高
	public readonly float width; // "长
	public readonly float x; // "X偏移
	public readonly float y; // "Y偏移
}

public class HeroCollidingBaseManager: Singleton<HeroCollidingBaseManager>
{
	/// <summary>
	/// Keyed table behind Size, Get and Find. It is passed by ref in Load, so the loader can
	/// replace the instance.
	/// </summary>
	private Dictionary<string,HeroCollidingBase> m_dataList= new Dictionary<string, HeroCollidingBase>();
	private readonly long version = 131663775123826979;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Counts through Values in the dictionary's enumeration order, costing up to Size steps per
	/// call. Gives null for a negative index or one that is not less than Size.
	/// </summary>
	public HeroCollidingBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (HeroCollidingBase _dataList in this.m_dataList.Values)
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

	public HeroCollidingBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// -1 means absent, and the present parts are concatenated as decimal text with no
		// separator. Find(3,45) and Find(34,5) both resolve to "345", and Find(8,-1,2) resolves to
		// "82".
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

	public HeroCollidingBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Empty strings are skipped and the other parts are joined directly, so Find("x","y")
		// looks up "xy". Passing null for any part throws when ToString is called on it.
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
		// Returns what the loader reports, with the version as decimal text.
		return TableUtility.instance.Load<HeroCollidingBase>(path, ref m_dataList, version.ToString());
	}
}
