/************************************************
 * 文件名          : HurdleLevelBaseManager.cs
 * 生成时间        : 1/11/2017 7:34:52 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class HurdleLevelBase
{
	public readonly int ID; // "ID
	public readonly int sceneID; // "关卡场景
	public readonly string Name; // "关卡名字(不显示)
	public readonly int BossID; // "BossID
	public readonly int MonsterID; // "怪物ID
	public readonly int MaxGoldCoin; // "关卡拥有的最大金钱
	/// <summary>
	/// Prop is kept as a single string; the limit of three in its note is not checked by this
	/// class.
	/// </summary>
	public readonly string Prop; // "携带道具(最多携带三个)
	public readonly int StandardTime; // "标准时间
	public readonly int StandardGoldCoin; // "标准金币
	public readonly int Energy; // "消费的体力值
	public readonly int OpenStar; // "开启需要的星数
	/// <summary>
	/// Only the values 1 and 2 are listed for Type; nothing in this class restricts it to them.
	/// </summary>
	public readonly int Type; // "关卡类型，1=普通关卡，2=精英关卡
	public readonly int Lv; // "等级
	public readonly string ImgName; // "背景引用近图名字
}

public class HurdleLevelBaseManager: Singleton<HurdleLevelBaseManager>
{
	/// <summary>
	/// Holds the rows under the string keys that Find reconstructs. Load passes it by ref, so the
	/// loader can swap the instance.
	/// </summary>
	private Dictionary<string,HurdleLevelBase> m_dataList= new Dictionary<string, HurdleLevelBase>();
	private readonly long version = 131663775123876982;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Linear walk over Values in the dictionary's enumeration order, up to Size steps per call.
	/// Returns null for index &lt; 0 or index &gt;= Size.
	/// </summary>
	public HurdleLevelBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (HurdleLevelBase _dataList in this.m_dataList.Values)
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

	public HurdleLevelBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Absent parts are -1, and present parts are joined as decimal text without a separator.
		// Find(10,2) and Find(1,02) both give "102", because the leading zero of 02 is lost as an
		// int; Find(6,-1,9) gives "69".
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

	public HurdleLevelBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Skips empty parts and appends the rest unchanged, so Find("1","","2") looks up "12". A
		// null part throws when ToString is called on it.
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
		return TableUtility.instance.Load<HurdleLevelBase>(path, ref m_dataList, version.ToString());
	}
}
