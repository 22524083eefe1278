/*
 * Keeps each role's skills on the client and runs four request/reply exchanges with the server:
 * selecting, upgrading, buying use counts and using a skill. SetRoleSkill fills two maps, role ID
 * to skill IDs and skill ID to entity, which the queries and reply handlers read. Each request
 * method records its target in a pending field and returns early while a request is pending. The
 * matching handler registered in OnInit applies the result to the shared entities, plays sounds or
 * shows tips, notifies the UI, and clears the pending field. RedPoint and CurrentSkill read the
 * role currently chosen in UserMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using Contract.Hall;
using Contract.Entity;
using Cfg;

public class SkillMgr : SingletonManager<SkillMgr>
{
    /// <summary>
    /// Sound IDs passed to Main.AudioManager.Play by the reply handlers.
    /// </summary>
    private const int SkillUnlockSound = 23019;
    private const int SkillUpgradeSound = 23020;
    private const int NoMoneySound = 23016;
    private const int SkillCountSound = 23021;

    public Dictionary<SkillID, string> IconName = new Dictionary<SkillID, string>()
    {
        {SkillID.WUKONG1,"WuKongSkill1"},
        {SkillID.WUKONG2, "ChangeFly"},{ SkillID.BAJIE1, "ChangeFly4"},
        { SkillID.BAJIE2, "BaJieSkill1"},{ SkillID.SHASENG1, "ShaSengSkill1"},
        { SkillID.SHASENG2, "ChangeFly3"}
    };
    //角色和技能索引
    private Dictionary<int, List<int>> m_roleSkill;
    //技能信息
    private Dictionary<int, RoleSkillEntity> m_skillInfos;
    //当前升级的技能
    private int m_curUpgradeSkill = 0;
    //当前选择的技能
    private KeyValuePair<int, int> m_curSelectSkill = new KeyValuePair<int, int>();
    //当前购买技能的角色id
    private int m_curBuySkillRole = 0;
    //当前使用技能的角色id
    private int m_curUseSkillRole = 0;
    //技能次数不足时
    private bool m_alreadyUse = false;
    /// <summary>
    /// Set by BuySkill and cleared as soon as the buy reply arrives. Together with
    /// m_curBuySkillRole it blocks a second purchase while one is in flight; m_alreadyUse does the
    /// same for UseSkill.
    /// </summary>
    private bool m_alreadyBuy = false;
    /// <summary>
    /// True when the selected role can afford something: unlocking or upgrading any of its skills,
    /// or buying another use. The selected role must already have been loaded by SetRoleSkill,
    /// since the lookups index the maps directly.
    /// </summary>
    public bool RedPoint
    {
        get
        {
            List<int> skillIDLst = m_roleSkill[SingletonManager<UserMgr>.instance.SelectRole];
            for (int i = 0; i < skillIDLst.Count; i++)
            {
                int lv = m_skillInfos[skillIDLst[i]].Lv;
                // Looks up the cost of the next level, capped at 10: Lv 3 reads level 4, Lv 10
                // reads level 10, and a skill at Lv -1 reads level 0.
                SkillUpgradeBase skillUpgradeBase = Singleton<SkillUpgradeBaseManager>.instance.Find(m_skillInfos[skillIDLst[i]].SkillID, Mathf.Min(10,lv + 1), -1, -1);
                // A skill at Lv -1 is checked against the diamond price; a skill below the cap of
                // 10 is checked against the gold price.
                if (m_skillInfos[skillIDLst[i]].Lv== -1)
                {
                    if (SingletonManager<UserMgr>.instance.Diamond >= skillUpgradeBase.Diamond)
                        return true;
                }
                else if (lv < 10 && SingletonManager<UserMgr>.instance.Gold >= skillUpgradeBase.GoldCoin)
                {
                    return true;
                }
              
            }
            //查找次数红点
            int cardNum = SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole);
            int vip = SingletonManager<UserMgr>.instance.Paid ? 10 : 2;
            // The price row is keyed by the role's first skill and the next purchase number,
            // capped at 5: with 1 use owned it reads row 2, with 7 owned it reads row 5.
            BuySkillBase buySkillBase = Singleton<BuySkillBaseManager>.instance.Find(skillIDLst[0], Mathf.Min(5, cardNum + 1), -1, -1);
            // With fewer than two uses the price is checked in gold; with two or more, only paid
            // users (vip 10) are checked against the diamond price, so unpaid users never get a
            // red point from this branch.
            if (cardNum < 2)
            {
                if (SingletonManager<UserMgr>.instance.Gold >= buySkillBase.GoldCoin)
                    return true;
            }
            else
            {
                if (vip == 10)
                {
                    if (SingletonManager<UserMgr>.instance.Diamond >= buySkillBase.Diamond)
                        return true;
                }
            }
            return false;
        }
    }

    public int CurrentSkill
    {
        // Returns the first skill of the selected role flagged Selected, or the fixed ID 50001
        // when none is.
        get {
            List<int> skillIDLst = m_roleSkill[SingletonManager<UserMgr>.instance.SelectRole];         
            for (int i = 0; i < skillIDLst.Count; i++)
            {
                if (m_skillInfos[skillIDLst[i]].Selected)
                {
                    return skillIDLst[i];
                }
            }
            return 50001;
        }
    }

    /// <summary>
    /// Creates the maps and registers the four reply handlers; the maps stay empty until
    /// SetRoleSkill is called.
    /// </summary>
    public override void OnInit()
    {
        m_roleSkill = new Dictionary<int, List<int>>();
        m_skillInfos = new Dictionary<int, RoleSkillEntity>();
        Main.NetworkManager.AddListener((int)NetMsgType.S2C_GetUserRoleSkillList, OnResultSelectSkill);
        Main.NetworkManager.AddListener((int)NetMsgType.S2C_SkillUpgrade, OnResultSkillUpgrade);
        Main.NetworkManager.AddListener((int)NetMsgType.S2C_BuySkillCount, OnResultBuySkillCount);
        Main.NetworkManager.AddListener((int)NetMsgType.S2C_UseSkill, OnResultUseSkill);
        base.OnInit();
    }
    public override void OnDestory()
    {
        base.OnDestory();
    }

    /// <summary>
    /// Merges entities into both maps: a repeated skill ID replaces the stored entity, and each
    /// role's ID list gets a skill only once, in first-seen order, so index 0 is the first skill
    /// received for that role.
    /// </summary>
    internal void SetRoleSkill(List<RoleSkillEntity> roleSkillList)
    {
        for (int i = 0; i < roleSkillList.Count; i++)
        {
            m_skillInfos[roleSkillList[i].SkillID] = roleSkillList[i];
            if (!m_roleSkill.ContainsKey(roleSkillList[i].RoleID))
                m_roleSkill.Add(roleSkillList[i].RoleID, new List<int>());
            if (m_roleSkill[roleSkillList[i].RoleID].IndexOf(roleSkillList[i].SkillID) == -1)
                m_roleSkill[roleSkillList[i].RoleID].Add(roleSkillList[i].SkillID);
        }
    }

    /// <summary>
    /// Like CurrentSkill but for any role, returning 0 when none is selected. The role must already
    /// be in the map, because TryGetValue leaves the list null for an unknown role.
    /// </summary>
    public int GetRoleSelectedSkill(int roleID)
    {
        List<int> skillIDLst;
        m_roleSkill.TryGetValue(roleID, out skillIDLst);
        for (int i = 0; i < skillIDLst.Count; i++)
        {
            if (m_skillInfos[skillIDLst[i]].Selected)
            {
                return skillIDLst[i];
            }
        }
        return 0;
    }
    /// <summary>
    /// Buy and use replies write the same count to every skill of a role, so the first skill's Num
    /// stands for the whole role.
    /// </summary>
    public int GetSkillNum(int roleID)
    {
        List<int> skillIDLst = m_roleSkill[roleID];
        return m_skillInfos[skillIDLst[0]].Num;
    }

    /// <summary>
    /// Returns 0 when the skill has not been loaded.
    /// </summary>
    public int GetSkillLevel(int skillid)
    {
        RoleSkillEntity roleSkillEntity;
        m_skillInfos.TryGetValue(skillid, out roleSkillEntity);
        if (roleSkillEntity != null)
        {
            return roleSkillEntity.Lv;
        }
        return 0;
    }

    /// <summary>
    /// Asks the server to make id the selected skill in place of preid. Only one selection can be
    /// in flight: m_curSelectSkill keeps the pair until OnResultSelectSkill clears it. The request
    /// goes out under the role-skill-list message type, whose reply is handled by
    /// OnResultSelectSkill.
    /// </summary>
    public void SelectSkill(int id,int preid)
    {
        if (m_curSelectSkill.Key != 0)
            return;

        SelectSkillContract req = new SelectSkillContract()
        {
            SkillID = id,
            FormerID = preid
        };
        m_curSelectSkill = new KeyValuePair<int, int>(id, preid);
        Main.NetworkManager.SendMsg((short)NetMsgType.C2S_GetUserRoleSkillList, req);
    }

    /// <summary>
    /// Sends an upgrade request; type is passed to the server unchanged. m_curUpgradeSkill holds
    /// the skill until the reply, which uses it to find the entity to level up.
    /// </summary>
    public void UpgradeSkill(int id,int type)
    {
        if (m_curUpgradeSkill != 0)
            return;

        SkillUpgradeContract req = new SkillUpgradeContract()
        {
            SkillID = id,
            Type = type
        };
        m_curUpgradeSkill = id;
        Main.NetworkManager.SendMsg((short)NetMsgType.C2S_SkillUpgrade, req);
    }

    /// <summary>
    /// id is a role ID. Both the pending role and m_alreadyBuy must be clear; the reply handler
    /// needs m_curBuySkillRole to know which role's skills gain the extra use.
    /// </summary>
    public void BuySkill(int id)
    {
        if (m_curBuySkillRole != 0)
            return;

        if (m_alreadyBuy)
            return;

        m_alreadyBuy = true;

        BuySkillCountContract req = new BuySkillCountContract()
        {
            RoleID = id
        };
        m_curBuySkillRole = id;
        Main.NetworkManager.SendMsg((short)NetMsgType.C2S_BuySkillCount, req);
    }

    /// <summary>
    /// Same guard pattern as BuySkill, for spending one use of the role's skill.
    /// </summary>
    public void UseSkill(int id)
    {
        if (m_curUseSkillRole != 0)
            return;

        if (m_alreadyUse)
            return;

        m_alreadyUse = true;

        UseSkillContract req = new UseSkillContract()
        {
            RoleID = id
        };
        m_curUseSkillRole = id;
        Main.NetworkManager.SendMsg((short)NetMsgType.C2S_UseSkill, req);
    }

    //处理服务器消息
    private void OnResultSelectSkill(ServerType type, int key, ByteBuffer buffer)
    {
        ResultSelectSkillContract res = Main.NetworkManager.Deserialize<ResultSelectSkillContract>(buffer);
        int result = res.Result;
        switch (result)
        {
            case ((int)SelectSkillResult.SUCCESS):
                {
                    // Moves the Selected flag from the previous skill to the new one; other
                    // results change nothing.
                    m_skillInfos[m_curSelectSkill.Key].Selected = true;
                    m_skillInfos[m_curSelectSkill.Value].Selected = false;
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnSelectSkill);
                    break;
                }
        }
        // Cleared on every result so that a new selection can be sent.
        m_curSelectSkill = new KeyValuePair<int, int>(0, 0);
    }

    private void OnResultSkillUpgrade(ServerType type, int key, ByteBuffer buffer)
    {
        ResultSkillUpgradeContract res = Main.NetworkManager.Deserialize<ResultSkillUpgradeContract>(buffer);
        int result = res.Result;
        switch (result) 
        {
            case ((int)SkillUpgradeResult.SUCCESS):
                {   m_skillInfos[m_curUpgradeSkill].Lv++;
                    SingletonManager<UserMgr>.instance.RefreshUserInfo();
                    // After the increment, reaching level 1 plays the unlock sound: 0 becoming 1
                    // plays the unlock sound, 4 becoming 5 plays the upgrade sound.
                    if (m_skillInfos[m_curUpgradeSkill].Lv == 1)
                        Main.AudioManager.Play(SkillUnlockSound);
                    else
                        Main.AudioManager.Play(SkillUpgradeSound);


                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnSelectSkill);
                    break;
                }
            case ((int)SkillUpgradeResult.GOLD_ERR):
                {
                    Main.AudioManager.Play(NoMoneySound);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                    break;
                }
            case ((int)SkillUpgradeResult.DIAMOND_ERR):
                {
                    Main.AudioManager.Play(NoMoneySound);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                    break;
                }
            case ((int)SkillUpgradeResult.LIMITED):
                {
                    SingletonWindow<FloatTipWindow>.instance.Show(string.Empty);
                    break;
                }          
        }
        // Cleared for every result, including codes not handled above.
        m_curUpgradeSkill = 0;
    }

    private void OnResultBuySkillCount(ServerType type, int key, ByteBuffer buffer)
    {
        ResultBuySkillCountContract res = Main.NetworkManager.Deserialize<ResultBuySkillCountContract>(buffer);
        // Cleared before the result is read, so any reply allows another purchase.
        m_alreadyBuy = false;
        int result = res.Result;
        switch (result) 
        {
            case ((int)BuySkillCountResult.SUCCESS):
                {
                    SingletonManager<UserMgr>.instance.RefreshUserInfo();
                    List<int> skillIDLst = m_roleSkill[m_curBuySkillRole];
                    for (int i = 0; i < skillIDLst.Count; i++)
                    {
                        // Every skill of the role gains one use, keeping the shared count in step.
                        m_skillInfos[skillIDLst[i]].Num += 1;
                    }
                    Main.AudioManager.Play(SkillCountSound);
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBoughtSkill);  
                    break;
                }
            case ((int)BuySkillCountResult.NOT_HAS_ROLE):
                {
                    SingletonWindow<FloatTipWindow>.instance.Show("未拥有角色");
                    break;
                }
            case ((int)BuySkillCountResult.NOT_ENOUGH_DIAMOND):
                {
                    Main.AudioManager.Play(NoMoneySound);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                    break;
                }
            case ((int)BuySkillCountResult.LIMITED):
                {
                    SingletonWindow<FloatTipWindow>.instance.Show("购买次数已经达到上限");
                    break;
                }
        }
        m_curBuySkillRole = 0;
    }

    private void OnResultUseSkill(ServerType type, int key, ByteBuffer buffer)
    {
        ResultUseSkillContract res = Main.NetworkManager.Deserialize<ResultUseSkillContract>(buffer);
        m_alreadyUse = false;
        int result = res.Result;
        switch (result) 
        {
            case ((int)UseSkillResult.SUCCESS):
                {
                    List<int> skillIDLst = m_roleSkill[m_curUseSkillRole];
                    for (int i = 0; i < skillIDLst.Count; i++)
                    {
                        // Overwrites each skill's count with the server's remaining count instead
                        // of decrementing locally.
                        m_skillInfos[skillIDLst[i]].Num = res.Count;
                    }                    
                    Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnUseSkill);  
                    break;
                }
            case ((int)UseSkillResult.NOT_HAS_ROLE):
                {
                    SingletonWindow<FloatTipWindow>.instance.Show("未拥有角色");
                    break;
                }
            case ((int)UseSkillResult.NOT_ENOUGH):
                {
                    SingletonWindow<FloatTipWindow>.instance.Show("次数用完了");
                    break;
                }
        }
        // Cleared for every result so that the next use request can be sent.
        m_curUseSkillRole = 0;
    }
}
