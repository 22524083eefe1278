/************************************************
 * 文件名          : HeroBaseManager.cs
 * 生成时间        : 12/28/2016 11:56:51 AM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class HeroBase
{
	public readonly int roleId; // "roleId
	public readonly int roleType; // "roleType
	public readonly string prefabName; // "prefabName
	public readonly int scale; // "scale
	public readonly int bulletID; // "物理类-子弹ID
	public readonly string heroName; // "HeroName
	public readonly int Hp; // "HP
	public readonly int Mp; // "MP
	public readonly int Atk; // "物理攻击
	public readonly int Def; // "物理防御
	public readonly float AtkSp; // "物理攻击速度
	public readonly int Msp; // "移动速度
}

public class HeroBaseManager: Singleton<HeroBaseManager>
{
	/// <summary>
	/// Rows keyed by the string that Find builds. Load passes this field by ref, so the loader can
	/// swap in a new dictionary instance.
	/// </summary>
	private Dictionary<string,HeroBase> m_dataList= new Dictionary<string, HeroBase>();
	private readonly long version = 131562469303499034;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Linear walk over Values in enumeration order. Returns null unless 0 &lt;= index &lt; Size.
	/// </summary>
	public HeroBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (HeroBase _dataList in this.m_dataList.Values)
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

	public HeroBase Find(int key1,int key2=0,int key3=0)
	{
		// Here 0, not -1, marks a part as absent, so a real 0 cannot be given as key2 or key3.
		// Find(7,0,5) builds "75", the same key as Find(75). This manager has only this int
		// overload.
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
		// Result is the loader's bool, with the version passed as decimal text.
		return TableUtility.instance.Load<HeroBase>(path, ref m_dataList, version.ToString());
	}
}
