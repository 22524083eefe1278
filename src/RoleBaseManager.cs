/************************************************
 * 文件名          : RoleBaseManager.cs
 * 生成时间        : 1/23/2017 5:31:22 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class RoleBase
{
	public readonly int RoleID; // "角色id
	public readonly int MasterID; // "1=单机角色 2=网游角色
	public readonly string AttachPoint; // "角色挂载特效的位置
	public readonly int RoleType; // "角色类型(1增益 2减益 3对应主角)
	public readonly string Name; // "角色名字
	public readonly string Description; // "角色描述
	public readonly string PrefabName; // "引用prefab
	public readonly string FontName; // "头像图片名
	public readonly int NormalSkill; // "普通攻击
	/// <summary>
	/// SpecialSkill is stored as a string, while NormalSkill is an int.
	/// </summary>
	public readonly string SpecialSkill; // "特殊技能
	public readonly int Hp; // "HP体力
	public readonly float AttackSpeed; // "短时间内能点击的次数
	public readonly int defend; // "防御力
	public readonly int DiamondPrice; // "钻石价格
	public readonly int GoldCoinPrice; // "金币价格
	public readonly int Scale; // "大小缩放
	public readonly bool LuckDraw; // "是否可抽奖获得
	/// <summary>
	/// The listed non-zero values 1, 2 and 4 are distinct powers of two. The field is a short, not
	/// an int.
	/// </summary>
	public readonly short IsClearAnim; // "特殊处理：是否清除奔跑动画 0不处理，1待机清除，2分段跳清除，4二段跳清除
}

public class RoleBaseManager: Singleton<RoleBaseManager>
{
	/// <summary>
	/// String-keyed rows used by Size, Get and Find. Load passes the field by ref, so the loader
	/// can assign a new dictionary to it.
	/// </summary>
	private Dictionary<string,RoleBase> m_dataList= new Dictionary<string, RoleBase>();
	private readonly long version = 131663775124587023;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Counts through Values in enumeration order until position index, so each call can take up to
	/// Size steps. A negative index or one that is not less than Size returns null.
	/// </summary>
	public RoleBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (RoleBase _dataList in this.m_dataList.Values)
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

	public RoleBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Builds the key from decimal text with no separator, leaving out -1 parts. Find(10,1) and
		// Find(101) both look up "101", and Find(2,-1,-1,5) looks up "25".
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

	public RoleBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Skips empty parts and joins the rest in order, so Find("a","bc") and Find("ab","c") both
		// look up "abc". No part may be null, because ToString is called on it.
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
		// Returns the loader's bool; the version is handed over as decimal text.
		return TableUtility.instance.Load<RoleBase>(path, ref m_dataList, version.ToString());
	}
}
