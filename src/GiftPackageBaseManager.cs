/************************************************
 * 文件名          : GiftPackageBaseManager.cs
 * Gift packages of coins, named by SceneBase.FlyGoldIitemIDList/MonsterGoldFallIDList.
 ***********************************************/
using System.Collections.Generic;

public class GiftPackageBase
{
	public readonly int ID; // 礼包ID
	public readonly int HitNum; // 反弹次数
	public readonly int Big_Num; // 大金币数
	public readonly int Mid_Num; // 中金币数
	public readonly int Small_Num; // 小金币数
	public readonly int Poison_num; // 毒金币数
}

/// <summary>
/// Holds gift package rows by string key. Main.LoadTables finds this type by its name and loads
/// GiftPackage.bytes through Load.
/// </summary>
public class GiftPackageBaseManager: Singleton<GiftPackageBaseManager>
{
	private Dictionary<string,GiftPackageBase> m_dataList= new Dictionary<string, GiftPackageBase>();
	private readonly long version = 131663775123500003;

	public GiftPackageBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Parts equal to -1 are skipped and the rest are joined as decimal text, so Find(7) looks
		// up "7" and Find(7, -1, 2) looks up "72".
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
		// The dictionary is passed by ref so the loader can fill it or replace it.
		return TableUtility.instance.Load<GiftPackageBase>(path, ref m_dataList, version.ToString());
	}
}
