/************************************************
 * 文件名          : ActivityBaseManager.cs
 * The mini-games of the activity hall (ids 1-6: Eat, Draw, Flap, Pick, Search, Feed): names, rules, costs, rewards.
 ***********************************************/
using System.Collections.Generic;

public class ActivityBase
{
	public readonly int ID; // 活动ID
	public readonly string Name; // 名称
	public readonly string Describe; // 规则说明（换行写作 \n）
	public readonly int ConsumeGoldCoin; // 消耗金币
	public readonly int ConsumeDiamond; // 消耗钻石
	public readonly int ConsumeStrength; // 消耗体力
	public readonly string ObtainStrength; // 获得体力
	public readonly string ObtainGoldCoin; // 获得金币
	public readonly string ObtainDiamond; // 获得钻石
}

public class ActivityBaseManager: Singleton<ActivityBaseManager>
{
	private Dictionary<string,ActivityBase> m_dataList= new Dictionary<string, ActivityBase>();
	private readonly long version = 131663775123500010;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	public ActivityBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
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

	public bool Load(string path)
	{
		return TableUtility.instance.Load<ActivityBase>(path, ref m_dataList, version.ToString());
	}
}
