/*
 * Masks banned words in text and checks proposed player and guild names. OnInit starts a coroutine
 * that reads a '|'-separated word file from StreamingAssets, converts each word to half-width
 * lower case, and keeps a sorted list without duplicates. Filter and IsNameLegal read that list.
 * Until the list has loaded, Filter returns "*", so every name is refused.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 词库树的结点
/// </summary>
public class WordGroup
{
    /// <summary>
    /// 词组
    /// </summary>
    private List<string> groupList;

    public WordGroup()
    {
        groupList = new List<string>();
    }

    /// <summary>
    /// 添加词汇
    /// </summary>
    /// <param name="word">词汇</param>
    public void Add(string word)
    {
        groupList.Add(word);
    }

    /// <summary>
    /// 词组数量
    /// </summary>
    /// <returns>词组的数量</returns>
    public int Count()
    {
        return groupList.Count;
    }

    /// <summary>
    /// 索引查找
    /// </summary>
    /// <param name="index">索引值</param>
    /// <returns>词汇</returns>
    public string GetWord(int index)
    {
        // Throws for an index outside 0 to Count-1, as List indexing does.
        return groupList[index];
    }
}

public class FilterMgr : SingletonManager<FilterMgr>
{
    private int cursor;  //指向阴词字符串的开始标记的下一个字符  
    private int wordlenght = 0;  //找到字符的长度  
    private int nextCursor; //指向cursor向后走一位的字符  
    private string m_srtText = string.Empty;    //黑词组;
    private List<string> m_wordList = new List<string>();
    //定义词库
    //词库的实现方式有多种，可以采用DFA词语的实现方式，也可以使用一种最大的生成树从根部到叶子结点，所组成的字符串就是一个词语 
    private WordGroup[] MEMORYLEXICON = new WordGroup[0xffff]; //定义为 unicode 代码的范围  
    //非法字列表
    private List<string> illegalWords = new List<string>();
    public List<string> IllegalWords { get { return illegalWords; } }
    //脏字字符串
    private string dirtyWords=string.Empty;

    /// <summary>
    /// 是否为汉字
    /// </summary>
    /// <param name="character">字符</param>
    /// <returns>是否为汉字</returns>
    private bool isCHS(char character)
    {
        int chr = (int)character;
        return (chr >= 0x4E00 && chr <= 0x9FA5);
    }

    /// <summary>
    /// 是否为数值
    /// </summary>
    /// <param name="character">字符</param>
    /// <returns>是否为数值</returns>
    private bool isNum(char character)
    {
        int chr = (int)character;
        return (chr >= 48 && chr <= 57);
    }

    /// <summary>
    /// 是否为字母
    /// </summary>
    /// <param name="character">字符</param>
    /// <returns>是否为字母</returns>
    private bool isAlphabet(char character)
    {
        int chr = (int)character;
        return (chr >= 97 && chr <= 122) || (chr >= 65 && chr <= 90);
    }

    /// <summary>
    /// 全角转为半角字符串(并把大写字母改为小写)
    /// </summary>
    /// <param name="input">输入字符串</param>
    /// <returns>输出字符串</returns>
    private string ToDBC(string input)
    {
        // Full-width forms 65281 to 65374 shift down by 65248 to ASCII. For example, 'Ａ' (65313)
        // becomes 'A' (65), then 'a' after ToLower. The ideographic space 12288 becomes a plain
        // space.
        char[] c = input.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            if (c[i] == 12288)
            {
                c[i] = (char)32;
            }
            else if (c[i] > 65280 && c[i] < 65375)
            {
                c[i] = (char)(c[i] - 65248);
            }
        }
        return new string(c).ToLower();
    }

    #region Dictionary 只初始化一次
    /// <summary>
    /// 从黑词词库中取词加载到 MEMORYLEXICON里
    /// </summary>
    private void LoadDictionary()
    {
        m_wordList.Clear();
        // Each entry is passed through ToDBC, so stored words are half-width and lower case.
        string[] strs = dirtyWords.Split('|');
        foreach (var str in strs)
        {
            string temp = ToDBC(str);
            m_wordList.Add(temp);
        }
        Comparison<string> comparer = (string key1, string key2) => { return key1.CompareTo(key2); };
        // Sorting places equal words next to each other, which the duplicate pass below relies on.
        m_wordList.Sort(comparer);

        //去重
        for (int i = m_wordList.Count - 1; i > 0; i--)
        {
            // Walks backwards so that RemoveAt does not shift entries still to be checked. For
            // example, from "ab", "ab", "cd" only one "ab" stays.
            if (m_wordList[i] == m_wordList[i - 1])
            {
                m_wordList.RemoveAt(i);
            }
        }
    }
    #endregion

    #region 核心方法  //体会算法之美  核心算法
    /// <summary>
    /// 验证是否存在阴词
    /// </summary>
    /// <param name="blackWord">黑词</param>
    /// <returns>是否存在阴词</returns>
    private bool Check(string blackWord)
    {
        wordlenght = 0;
        //指向cursor向后一位的字符  
        //从阴词字符串片段的开始标记下一位开始 进行判定  
        nextCursor = cursor + 1;
        //验证阴词的每一位是否在 阴词字符串都存在  
        bool result = false;
        for (int i = 0; i < blackWord.Length; i++)
        {
            int step = 0;
            //已经到字符串尾那么i就没必要循环了直接返回判定为就阴词  
            if (nextCursor >= m_srtText.Length)
            {
                break;
            }
            //将cursor与阴词字符串间的字符第一个不为符合匹配的字符进行判定  
            //这里实现了正则表达式用“.”匹配原有的只用“*”匹配  
            for (int j = nextCursor; j < m_srtText.Length; j++)
            {
                if (!isCHS(m_srtText[j]) && !isNum(m_srtText[j]) && !isAlphabet(m_srtText[j]))
                {
                    step++;
                    if (nextCursor + step >= m_srtText.Length)
                    {
                        break;
                    }
                    wordlenght++;
                }
                else
                {
                    break;
                }
            }
            //进行计算验证  
            if (blackWord[i] == m_srtText[nextCursor + step])
            {
                result = true;
            }
            else
            {
                result = false;
                break;
            }
            //无阴字串边走边验证  
            nextCursor = nextCursor + 1 + step;
            wordlenght++;
        }

        return result;
    }
    /// <summary>
    /// 搜寻过滤
    /// </summary>
    /// <param name="source">待过滤的语句</param>
    /// <param name="replaceChar">替换掉阴词的字符</param>
    /// <returns>返回过滤后的语句</returns>
    public  string Filter(string source, char replaceChar) // '*'
    {
        //赋初值  
        string temp = source;

        // An empty list means the file has not loaded yet or failed to load. The single '*'
        // returned here makes IsNameLegal refuse any name.
        if (m_wordList.Count == 0)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("屏蔽敏感词汇失败");
            return "*";
        }
        // Each banned word is searched in the text as ToDBC gives it (half-width, lower case, as the list was
        // loaded), and every place found is masked in the source, one mask character per character: "abc" becomes "***".
        string dbc = ToDBC(source);
        char[] masked = temp.ToCharArray();
        for (int i = 0; i < m_wordList.Count; i++)
        {
            // An empty entry (the file ends with '|' or is empty) is no word and masks nothing.
            if (m_wordList[i].Length == 0)
            {
                continue;
            }
            for (int at = dbc.IndexOf(m_wordList[i], StringComparison.Ordinal); at >= 0; at = dbc.IndexOf(m_wordList[i], at + 1, StringComparison.Ordinal))
            {
                for (int j = 0; j < m_wordList[i].Length; j++)
                {
                    masked[at + j] = replaceChar;
                }
            }
        }
        return new string(masked);
    }

    /// <summary>
    /// 屏蔽词方法
    /// </summary>
    /// <param name="name">昵称,公会名字</param>
    /// <returns>屏蔽后</returns>
    public bool IsNameLegal(string name)
    {
        bool hasIllegalChar = false;
        // The forbidden characters are the ShellChar text plus a comma. Any one of them rejects
        // the name before the word check runs.
        string illegalChars = Util.GetContent("ShellChar") + ',';
        char[] chars = illegalChars.ToCharArray();
        for (int index = 0; index < chars.Length; index++)
        {
            if (name.IndexOf(chars[index]) != -1)
            {
                hasIllegalChar = true;
                break;
            }
        }
        if (hasIllegalChar)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NameIllegal"));
            return false;
        }

        name = Filter(name, '*');
        // Any '*' after filtering rejects the name, including one the player typed.
        if (name.IndexOf('*') != -1)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NameOutLaw"));
            return false;
        }

        // Length is counted in UTF-8 bytes. The range 3 to 15 allows 1 to 5 common Chinese
        // characters at 3 bytes each, or 3 to 15 ASCII letters.
        byte[] b = System.Text.Encoding.UTF8.GetBytes(name);
        if (b.Length < 3 || b.Length > 15)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NameLengthLimit"));
            return false;
        }

        return true;
    }

    #endregion

    public override void OnInit()
    {
        // Loading runs as a coroutine on Main.Mono, so the word list stays empty until the file
        // has been read.
        Main.Mono.StartCoroutine(LoadDirtyWords());
        base.OnInit();

    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    System.Collections.IEnumerator LoadDirtyWords()
    {
        string path = Application.streamingAssetsPath + "/dirtyWords.txt";
        WWW www = new WWW(path);
        yield return www;
        // On a read error nothing is loaded, and Filter keeps its empty-list behaviour.
        if (string.IsNullOrEmpty(www.error) && www.isDone)
        {
            dirtyWords = System.Text.Encoding.UTF8.GetString(www.bytes);
            LoadDictionary();
        }
        www.Dispose();
    }
}
