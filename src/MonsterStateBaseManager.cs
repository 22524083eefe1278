/************************************************
 * 文件名          : MonsterStateBaseManager.cs
 * 生成时间        : 1/16/2017 1:24:37 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class MonsterStateBase
{
	public readonly int SceneID; // "所属关卡
	public readonly int StateID; // "状态Id
	public readonly int bossID; // "怪物ID
	public readonly int ActionID; // "播放动作
	public readonly List<int> BornPos; // "出生位置
	public readonly int Health; // "血量
	/// <summary>
	/// The list is held as read; this class does not check that the skill groups come in pairs.
	/// </summary>
	public readonly List<int> PreSkillIDList; // "前技能Id（前技能链内，技能顺序必须二连击时3和4作为一个技能组，六连击就是（3-4）（5-6）两个技能组。技能组可以重复播放，技能组就得是成对的）
	public readonly List<int> SkillIDList; // "技能Id
	public readonly List<int> BackSkillIDList; // "后技能Id
	public readonly List<int> DyingSkillList; // "垂死技能
	public readonly int SuffixEffect; // "后缀特效
	public readonly int RushDamage; // "冲撞伤害值
	/// <summary>
	/// Unlike the other list fields here, EffectAttachPoint holds strings, not ints.
	/// </summary>
	public readonly List<string> EffectAttachPoint; // "特效挂载点
	public readonly int fallGold; // "出现金币怪物对应的金币Id
}

public class MonsterStateBaseManager: Singleton<MonsterStateBaseManager>
{
	/// <summary>
	/// Rows keyed by concatenated parts. Load passes this field by ref, so the loader can swap the
	/// instance.
	/// </summary>
	private Dictionary<string,MonsterStateBase> m_dataList= new Dictionary<string, MonsterStateBase>();
	private readonly long version = 131663775124277005;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Counts through Values in enumeration order, up to Size steps per call. Returns null unless
	/// index is between 0 and Size - 1.
	/// </summary>
	public MonsterStateBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (MonsterStateBase _dataList in this.m_dataList.Values)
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

	public MonsterStateBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Joins the present parts without a separator, so multi-part keys can collide: Find(1,23)
		// and Find(12,3) both build "123". A -1 part is left out, so Find(7,-1,8) builds "78".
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

	public MonsterStateBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Skips empty strings and appends the rest, so Find("s","t") looks up "st". A null part
		// throws when ToString is called on it.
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
		// Returns the loader's result, with the version as decimal text.
		return TableUtility.instance.Load<MonsterStateBase>(path, ref m_dataList, version.ToString());
	}
}
