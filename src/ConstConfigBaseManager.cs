/************************************************
 * 文件名          : ConstConfigBaseManager.cs
 * Constant settings by key.
 ***********************************************/
using System.Collections.Generic;

public class ConstConfigBase
{
	public readonly int ID; // 常量ID
	public readonly float Param; // 参数
	public readonly string Desc; // 说明
}

public class ConstConfigBaseManager: Singleton<ConstConfigBaseManager>
{
	private Dictionary<string,ConstConfigBase> m_dataList= new Dictionary<string, ConstConfigBase>();
	/// <summary>
	/// Handed to TableUtility.Load as its decimal string.
	/// </summary>
	private readonly long version = 131663775123500005;

	/// <summary>
	/// Keys join as decimal text with -1 left out, so Find(2, 4) looks up "24", the same row as
	/// Find(24); an absent key gives null rather than throwing.
	/// </summary>
	public ConstConfigBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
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
		return TableUtility.instance.Load<ConstConfigBase>(path, ref m_dataList, version.ToString());
	}
}
