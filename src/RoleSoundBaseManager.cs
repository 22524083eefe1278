/************************************************
 * 文件名          : RoleSoundBaseManager.cs
 * 生成时间        : 1/23/2017 4:45:17 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class RoleSoundBase
{
	public readonly int RoleID; // "角色id
	public readonly int Select; // "选中
	public readonly int Damage; // "受伤
	public readonly int Attack; // "攻击
	public readonly int PreSkill; // "蓄力
	public readonly int Skill; // "技能
	public readonly int Sprint; // "冲刺
	public readonly int SprintLastSound; // "冲刺结束
	public readonly int Death; // "死亡
	public readonly int Enter; // "进入
	/// <summary>
	/// Scream is a list of ints, while every other sound field here holds a single int.
	/// </summary>
	public readonly List<int> Scream; // "欢呼
	public readonly int SliderHit; // "滑行受击
	public readonly int Dying; // "濒死
	public readonly int GainItem; // "拾取货币
}

public class RoleSoundBaseManager: Singleton<RoleSoundBaseManager>
{
	/// <summary>
	/// Rows keyed by the joined string. Load passes this field by ref, so it can refer to a new
	/// instance after loading.
	/// </summary>
	private Dictionary<string,RoleSoundBase> m_dataList= new Dictionary<string, RoleSoundBase>();
	private readonly long version = 131663775124887040;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Linear count over Values in the dictionary's enumeration order. Returns null when index is
	/// negative or not less than Size.
	/// </summary>
	public RoleSoundBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (RoleSoundBase _dataList in this.m_dataList.Values)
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

	public RoleSoundBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Present parts are joined as decimal text and -1 parts are skipped. This means Find(3,33)
		// and Find(33,3) both produce "333", and Find(1,-1,4) produces "14".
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

	public RoleSoundBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Appends only the non-empty parts, so Find("k","","m") looks up "km". Any null part
		// throws, because ToString is called on it.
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
		// Returns the loader's result, with the version passed as decimal text.
		return TableUtility.instance.Load<RoleSoundBase>(path, ref m_dataList, version.ToString());
	}
}
