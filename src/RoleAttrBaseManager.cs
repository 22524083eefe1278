/************************************************
 * 文件名          : RoleAttrBaseManager.cs
 * 生成时间        : 1/16/2017 12:55:13 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class RoleAttrBase
{
	public readonly int RoleID; // "角色id
	public readonly int AttackRange; // "攻击范围
	public readonly int Hurt; // "伤害
	public readonly int AttackSpeed; // "攻击速度
	public readonly int HP; // "血量
}

public class RoleAttrBaseManager: Singleton<RoleAttrBaseManager>
{
	/// <summary>
	/// Row table keyed by the joined string. Load passes it by ref, so the instance itself can
	/// change.
	/// </summary>
	private Dictionary<string,RoleAttrBase> m_dataList= new Dictionary<string, RoleAttrBase>();
	private readonly long version = 131663775124847038;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Linear walk in the dictionary's enumeration order, costing up to Size steps. Returns null
	/// for index &lt; 0 or index &gt;= Size.
	/// </summary>
	public RoleAttrBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (RoleAttrBase _dataList in this.m_dataList.Values)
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

	public RoleAttrBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// -1 marks a part as absent, and the other parts are concatenated without a separator.
		// Find(1,5) and Find(15) resolve to the same key "15", and Find(6,-1,2) resolves to "62".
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

	public RoleAttrBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Empty parts are dropped and the rest are appended unchanged, so Find("r","1") looks up
		// "r1". A null part throws when ToString is called on it.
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
		// Returns the loader's success flag, with the version as decimal text.
		return TableUtility.instance.Load<RoleAttrBase>(path, ref m_dataList, version.ToString());
	}
}
