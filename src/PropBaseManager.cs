/************************************************
 * 文件名          : PropBaseManager.cs
 * 生成时间        : 1/9/2017 12:25:37 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class PropBase
{
	public readonly int PropID; // "道具Id
	public readonly string Name; // "道具名称
	public readonly string Desc; // "描述
	public readonly string PrefabName; // "引用prefab
	/// <summary>
	/// Only the values 1 to 3 are listed for FuncType; nothing in this class enforces that range.
	/// </summary>
	public readonly int FuncType; // "1 永久变身 2 临时变身（变身后使角色动作固定化，切换技能连切换变身动作） 3 临时buf（以头顶对话框的形式来标识，在buf参数表中定义）
	public readonly int FuncTime; // "最大持续时间(变身效果持续的时间，变身动作播放完即消失)
	public readonly int FuncValue; // "变身匹配角色ID
	public readonly int EffectID; // "特效ID
	public readonly int GoldCoin; // "金币价格
	public readonly int Diamond; // "钻石价格
}

public class PropBaseManager: Singleton<PropBaseManager>
{
	/// <summary>
	/// Keyed table read by Size, Get and Find. Load passes it by ref, so the loader may replace it.
	/// </summary>
	private Dictionary<string,PropBase> m_dataList= new Dictionary<string, PropBase>();
	private readonly long version = 131663775124537020;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Walks Values in enumeration order and returns the entry at position index. A negative index
	/// or one at or past Size returns null.
	/// </summary>
	public PropBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (PropBase _dataList in this.m_dataList.Values)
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

	public PropBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// A -1 part is skipped and the rest are joined as decimal text. Find(20,1) and Find(2,01)
		// both look up "201", because the int 01 prints as "1"; Find(3,-1,4) looks up "34".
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

	public PropBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Joins the non-empty parts directly, so Find("p","q") looks up "pq". Each used part is
		// ToString'd, so a null part throws.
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
		// Returns the loader's bool; the version is passed as decimal text.
		return TableUtility.instance.Load<PropBase>(path, ref m_dataList, version.ToString());
	}
}
