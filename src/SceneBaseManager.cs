/************************************************
 * 文件名          : SceneBaseManager.cs
 * 生成时间        : 1/17/2017 9:33:57 AM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class SceneBase
{
	public readonly int sceneID; // "场景ID
	public readonly string assetName; // "场景物体
	public readonly List<string> Background; // "背景图
	public readonly List<string> BackgroundPart; // "背景需要绘制的物体
	public readonly int backSpeed; // "背景卷轴移动速度
	public readonly List<string> MiddleGround; // "中景图
	public readonly List<string> MiddlegroundPart; // "中景需要绘制的物体
	public readonly int middleSpeed; // "中景卷动速度
	public readonly List<string> FrontGround; // "近景图
	public readonly int FrontSpeed; // "近景卷动速度
	/// <summary>
	/// Only 0 and 1 are listed for IsBackGroundMove, but it is stored as an int rather than a bool.
	/// </summary>
	public readonly int IsBackGroundMove; // "背景是否移动0=不移动，1=移动
	public readonly int SceneSkill; // "场景ID
	public readonly float FallGoldDelta; // "金币自由掉落的参数
	/// <summary>
	/// FlyGoldIitemIDList and MonsterGoldFallIDList are separate lists; this class does not link
	/// their entries to each other.
	/// </summary>
	public readonly List<int> FlyGoldIitemIDList; // "飞起的金币idlist
	public readonly List<int> MonsterGoldFallIDList; // "怪物掉落的金币对应表
	public readonly int SoundID; // "音效ID
	public readonly int TimingCycleSound; // "定时轮播的音频
	public readonly float LoopTime; // "循环音频
}

public class SceneBaseManager: Singleton<SceneBaseManager>
{
	/// <summary>
	/// Row table behind Size, Get and Find. Load passes it by ref, so the loader can replace the
	/// instance.
	/// </summary>
	private Dictionary<string,SceneBase> m_dataList= new Dictionary<string, SceneBase>();
	private readonly long version = 131663775125077051;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Walks Values in enumeration order, counting up to index, so the cost grows with Size.
	/// Out-of-range indexes, including Size itself, return null.
	/// </summary>
	public SceneBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (SceneBase _dataList in this.m_dataList.Values)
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

	public SceneBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Uses -1 to mark an absent part and joins the rest without a separator. Find(1,11) and
		// Find(11,1) both build "111", and Find(2,-1,3) builds "23".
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

	public SceneBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Skips empty strings and joins the other parts as given, so Find("s1","x") looks up
		// "s1x". A null part throws when ToString is called on it.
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
		// Returns the loader's bool; the version goes in as decimal text.
		return TableUtility.instance.Load<SceneBase>(path, ref m_dataList, version.ToString());
	}
}
