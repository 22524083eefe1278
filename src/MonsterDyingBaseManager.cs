/************************************************
 * 文件名          : MonsterDyingBaseManager.cs
 * 生成时间        : 1/16/2017 1:23:13 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class MonsterDyingBase
{
	public readonly int bossID; // "怪物ID
	/// <summary>
	/// lastTime is a float, while the count fields next to it are ints.
	/// </summary>
	public readonly float lastTime; // "持续同情受创时间(持续时间)
	public readonly int atkCountMin; // "最小受创次数
	public readonly int atkCount; // "同情受创次数(次/组)
	public readonly int goldCount; // "金币数量
	public readonly int relifeHealth; // "复活生命值(分母)
	/// <summary>
	/// colliderSize is a float, so fractional multiples such as 1.5 can be stored.
	/// </summary>
	public readonly float colliderSize; // "受击碰撞块(倍数)
	public readonly int HitEffect; // "被击中特效
	public readonly int DeadEffect; // "死亡特效
}

public class MonsterDyingBaseManager: Singleton<MonsterDyingBaseManager>
{
	/// <summary>
	/// Row table behind the lookup methods. Load passes it by ref, so the loader may install a
	/// different instance.
	/// </summary>
	private Dictionary<string,MonsterDyingBase> m_dataList= new Dictionary<string, MonsterDyingBase>();
	private readonly long version = 131663775124086994;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Linear count over Values in the dictionary's enumeration order. Returns null for a negative
	/// index or one that is not less than Size.
	/// </summary>
	public MonsterDyingBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (MonsterDyingBase _dataList in this.m_dataList.Values)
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

	public MonsterDyingBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Joins the present parts as decimal text with no separator, with -1 marking a part as
		// absent. Find(11,1) and Find(1,11) both give "111", and Find(4,-1,-1,3) gives "43".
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

	public MonsterDyingBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Empty parts are skipped, so Find("","x") looks up "x" because key1 is then empty. Every
		// part is ToString'd, so none may be null.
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
		// Returns whatever the loader reports; the version goes in as decimal text.
		return TableUtility.instance.Load<MonsterDyingBase>(path, ref m_dataList, version.ToString());
	}
}
