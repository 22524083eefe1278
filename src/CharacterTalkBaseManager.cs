/************************************************
 * 文件名          : CharacterTalkBaseManager.cs
 * Lines the roles say in the prologue battle (TalkManager).
 ***********************************************/
using System.Collections.Generic;

public class CharacterTalkBase
{
	public readonly int ID; // 对话ID
	public readonly int Role; // 角色ID
	public readonly string chinese; // 对话内容
	public readonly float offsetx; // 气泡X偏移
	public readonly float offsety; // 气泡Y偏移
}

public class CharacterTalkBaseManager: Singleton<CharacterTalkBaseManager>
{
	private Dictionary<string,CharacterTalkBase> m_dataList= new Dictionary<string, CharacterTalkBase>();
	/// <summary>
	/// Handed to TableUtility.Load as its decimal string on every Load call.
	/// </summary>
	private readonly long version = 131663775123500004;

	public int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Walks the values in the dictionary's enumeration order, counting up to index, so each call
	/// takes up to Size steps; an index below 0 or at least Size returns null.
	/// </summary>
	public CharacterTalkBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (CharacterTalkBase _dataList in this.m_dataList.Values)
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

	/// <summary>
	/// Builds the key by joining the decimal forms of the given keys, with -1 meaning left out, so
	/// Find(1, 23) and Find(12, 3) both look up "123".
	/// </summary>
	public CharacterTalkBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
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
		return TableUtility.instance.Load<CharacterTalkBase>(path, ref m_dataList, version.ToString());
	}
}
