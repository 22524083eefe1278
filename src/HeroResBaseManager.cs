/************************************************
 * 文件名          : HeroResBaseManager.cs
 * 生成时间        : 12/28/2016 5:58:55 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class HeroResBase
{
	public readonly int Id; // "NormaSkill
	public readonly string AssetName; // "资源名
	/// <summary>
	/// Scale is stored as text here, not as a number.
	/// </summary>
	public readonly string Scale; // "缩放
	public readonly int Flip; // "Y轴镜像
}

public class HeroResBaseManager: Singleton<HeroResBaseManager>
{
	/// <summary>
	/// Keyed row table; Load hands it over by ref, so it may be a new instance afterwards.
	/// </summary>
	private Dictionary<string,HeroResBase> m_dataList= new Dictionary<string, HeroResBase>();
	private readonly long version = 131556402535999474;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Steps through Values in enumeration order until position index. Out-of-range indexes return
	/// null.
	/// </summary>
	public HeroResBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (HeroResBase _dataList in this.m_dataList.Values)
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

	public HeroResBase Find(int key1,int key2=0,int key3=0)
	{
		// 0 marks key2 or key3 as absent, so Find(4,0,6) and Find(46) both look up "46". Parts are
		// joined without a separator.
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
		// Passes the version as decimal text and returns the loader's result.
		return TableUtility.instance.Load<HeroResBase>(path, ref m_dataList, version.ToString());
	}
}
