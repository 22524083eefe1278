/************************************************
 * 文件名          : HeroSkillBaseManager.cs
 * 生成时间        : 12/28/2016 12:23:48 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class HeroSkillBase
{
	public readonly int roleId; // "roleId
	public readonly int normalSkill; // "NormaSkill
	public readonly int specialSkill; // "SpecialSkill
}

public class HeroSkillBaseManager: Singleton<HeroSkillBaseManager>
{
	/// <summary>
	/// Row table keyed by the joined string. Load passes it by ref, so the loader may replace it.
	/// </summary>
	private Dictionary<string,HeroSkillBase> m_dataList= new Dictionary<string, HeroSkillBase>();
	private readonly long version = 131562468863890496;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Returns the index-th value in enumeration order by counting through the values, or null when
	/// index is negative or not less than Size.
	/// </summary>
	public HeroSkillBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (HeroSkillBase _dataList in this.m_dataList.Values)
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

	public HeroSkillBase Find(int key1,int key2=0,int key3=0)
	{
		// Uses 0 as the absent marker, so a real 0 cannot appear after key1. Find(2,0,9) builds
		// "29", the same as Find(29).
		string key = key1.ToString();
		if(key2 != 0) 
			key += key2.ToString();
		if(key3 != 0) 
			key += key3.ToString();
		if (m_dataList.ContainsKey(key))
		{
			return m_dataList[key];
		}
		return null;
	}


	public bool Load(string path)
	{
		// Returns the loader's success flag; the version goes in as decimal text.
		return TableUtility.instance.Load<HeroSkillBase>(path, ref m_dataList, version.ToString());
	}
}
