/************************************************
 * 文件名          : LanguageBaseManager.cs
 * 生成时间        : 1/14/2017 7:09:57 PM
 * 代码版本        : v14.7.11
 * 注意事项        ：此文件勿以任何理由进行修改。
 ***********************************************/
using System.Collections.Generic;
using System;

public class LanguageBase
{
	/// <summary>
	/// ID is a string, so the string Find overload matches it most directly; the int overload only
	/// reaches keys made of digits.
	/// </summary>
	public readonly string ID; // "唯一ID
	public readonly string chinese; // "中文
	public readonly string english; // "英文
}

public class LanguageBaseManager: Singleton<LanguageBaseManager>
{
	/// <summary>
	/// String-keyed row table. Load passes it by ref, so the loader can replace it outright.
	/// </summary>
	private Dictionary<string,LanguageBase> m_dataList= new Dictionary<string, LanguageBase>();
	private readonly long version = 131663775123926985;

	public  int Size
	{
		get { return m_dataList.Count; }
	}

	/// <summary>
	/// Counts through Values in enumeration order and returns the item at that position. A negative
	/// index or one at or past Size returns null.
	/// </summary>
	public LanguageBase Get(int index)
	{
		if (index > -1 && index < m_dataList.Count)
		{
			int i = 0;
			foreach (LanguageBase item in this.m_dataList.Values)
			{
				if (index == i)
				{
					return item;
				}
				i++;
			}
		}
		return null;
	}

	public LanguageBase Find(int key1,int key2=-1,int key3=-1,int key4=-1)
	{
		// Builds a digit-only key: -1 marks an absent part and the others are joined without a
		// separator. Find(12) looks up "12", and Find(1,2) looks up the same key.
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

	public LanguageBase Find(string key1, string key2="", string key3="", string key4="")
	{
		// Empty parts are dropped, so Find("abc") and Find("ab","c") both look up "abc". No part
		// may be null, since ToString is called on each part that is used.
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
		return TableUtility.instance.Load<LanguageBase>(path, ref m_dataList, version.ToString());
	}
}
