/************************************************
 * 文件名          : GuideBaseManager.cs
 * 生成时间        : 1/14/2017 4:10:57 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

/// <summary>
/// Holds one guide row. It declares both id and ID, and C# treats them as two separate fields
/// because names are case-sensitive.
/// </summary>
public class GuideBase
{
	public readonly int id; // "序号ID
	public readonly string MethodName; // "执行的方法名
	public readonly string ChangeScreen; // "切换进度条场景名
	public readonly string LoadPopName; // "需要加载的弹出窗体
	public readonly string ArrowDir; // "箭头方向
	public readonly int DelayAware; // "延后感知时间(秒)
	public readonly Dictionary<int, string> Msg; // "对话Id 与 对话ID索引表中一致
	public readonly List<int> Pos; // "点击区域
	public readonly int IsTips; // "是否使用提示 1是 0否
	public readonly string ActionTag; // "通过角色名来查找游戏中存在的对象 用此数值进行绑定
	public readonly int ID;
	public readonly int Force;
	public readonly float ButtonPosX;
	public readonly float ButtonPosY;
	public readonly string TipContent;
	public readonly float TipPosX;
	public readonly float TipPosY;
	public readonly string ButtonName;
	public readonly float Delay;
	public readonly int NextStep;
	public readonly int BossSkill;
}

public class GuideBaseManager: Singleton<GuideBaseManager>
{
	/// <summary>
	/// Rows keyed by the string that Find builds. Size, Get and Find all read this field. Load
	/// passes it by ref, so the loader can put a new dictionary in its place rather than only
	/// filling the current one.
	/// </summary>
	private Dictionary<string,GuideBase> m_dataList= new Dictionary<string, GuideBase>();
	private readonly long version = 131663775123796978;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Walks Values in the dictionary's enumeration order and stops at position index, so a call
	/// costs up to Size steps. An index below 0 or at or past Size returns null; for example, with
	/// 3 rows Get(3) and Get(-1) both give null.
	/// </summary>
	public GuideBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (GuideBase _dataList in this.m_dataList.Values)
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

	public GuideBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Joins the parts as decimal text with no separator, and -1 marks a part as absent. So
		// Find(12,3) and Find(1,23) both look up "123", and Find(5,-1,7) looks up "57".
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

	public GuideBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// An empty string marks a part as absent, and the other parts are appended as given, so
		// Find("a","","b") looks up "ab". A null part throws, because ToString is called on it.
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
		// Returns the loader's bool unchanged and passes the version as its decimal text.
		return TableUtility.instance.Load<GuideBase>(path, ref m_dataList, version.ToString());
	}
}
