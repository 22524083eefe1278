/************************************************
 * 文件名          : EffectBaseManager.cs
 * Effect rows, read by EffectManager and Bomb.
 ***********************************************/
using System.Collections.Generic;

public class EffectBase
{
	public readonly int ID; // 特效ID
	public readonly string prefabName; // 预制名(包名同)
	public readonly float scale; // 缩放
	public readonly int OverCharacter; // 层级在角色之上 1是
}

/// <summary>
/// Holds effect rows by string key. Main.LoadTables finds this type by its name and passes
/// Effect.bytes to Load.
/// </summary>
public class EffectBaseManager: Singleton<EffectBaseManager>
{
	private Dictionary<string,EffectBase> m_dataList= new Dictionary<string, EffectBase>();
	private readonly long version = 131663775123500002;

	public EffectBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Each part other than -1 is appended as decimal text, so Find(12, 3) looks up "123".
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
		// An unknown key gives null, which callers must check.
		return null;
	}

	public bool Load(string path)
	{
		return TableUtility.instance.Load<EffectBase>(path, ref m_dataList, version.ToString());
	}
}
