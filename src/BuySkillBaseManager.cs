/*
 * Prices of skill uses: one row per (first skill of a role, count of the use bought), read from a
 * versioned binary table like the other *BaseManager tables. Gold pays the first uses, diamonds the
 * later ones (paid users only).
 */
using System.Collections.Generic;

//技能次数购买表
public class BuySkillBase
{
    public readonly int SkillID;//技能id
    public readonly int Count;//第几次
    public readonly int GoldCoin;//金币价格
    public readonly int Diamond;//钻石价格
}

public class BuySkillBaseManager : Singleton<BuySkillBaseManager>
{
    private Dictionary<string, BuySkillBase> m_dataList = new Dictionary<string, BuySkillBase>();
    private readonly long version = 131663775125657090;

    public BuySkillBase Find(int key1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
        string key = key1.ToString();
        if (key2 != -1)
            key += key2.ToString();
        if (key3 != -1)
            key += key3.ToString();
        if (key4 != -1)
            key += key4.ToString();
        BuySkillBase data;
        m_dataList.TryGetValue(key, out data);
        return data;
    }

    public bool Load(string path)
    {
        return TableUtility.instance.Load<BuySkillBase>(path, ref m_dataList, version.ToString());
    }
}
