/************************************************
 * 文件名          : MarketBaseManager.cs
 * 生成时间        : 1/3/2017 6:55:13 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class MarketBase
{
	public readonly int ID; // "编号
	public readonly string Name; // "名称
	public readonly int Price; // "价格
	public readonly int Count; // "数量
}

public class MarketBaseManager: Singleton<MarketBaseManager>
{
	/// <summary>
	/// String-keyed table shared by Size, Get and Find. Load passes it by ref, so it can be
	/// replaced wholesale.
	/// </summary>
	private Dictionary<string,MarketBase> m_dataList= new Dictionary<string, MarketBase>();
	private readonly long version = 131590327113916181;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Returns the value at position index in enumeration order, found by counting. An out-of-range
	/// index returns null.
	/// </summary>
	public MarketBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (MarketBase _dataList in this.m_dataList.Values)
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

	public MarketBase Find(int key1,int key2=-1,int key3=-1)
	{
		// Takes three int parts at most, with -1 as the absent marker, and this manager has no
		// string overload. Find(5,6) and Find(56) both look up "56".
		string key = key1.ToString();
		if(key2 != -1) 
			key += key2.ToString();
		if(key3 != -1) 
			key += key3.ToString();
		if (m_dataList.ContainsKey(key))
		{
			return m_dataList[key];
		}
		return null;
	}


	public bool Load(string path)
	{
		// Returns the loader's bool, with the version as decimal text.
		return TableUtility.instance.Load<MarketBase>(path, ref m_dataList, version.ToString());
	}
}
