/*
 * Drives the union (guild) screen: it shows the union header, the member list, union chat, the
 * sign-in and gift buttons, and an activity tab with a boss fight and a union-versus-union battle.
 * OnInit looks up every widget by hierarchy path and binds click handlers, so it must run before
 * any show or refresh method touches those fields. OnShow requests union data, and the
 * OnGetUnionData callback fills the whole screen from UnionMgr. After that, UI events from
 * RegistEvents redraw only the affected part. All data is read on demand from the UnionMgr,
 * UserMgr and ChatMgr singletons, and the window keeps only widget references and the guide-arrow
 * animation state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using Contract.Entity;

public class UnionWindow : SingletonWindow<UnionWindow>
{
    public Text m_unionNameTxt;
    public Text m_unionActivityTxt;
    public Text m_unionMemberNumTxt;
    public Text m_unionRankTxt;
    public Text m_unionSignTxt;
    public Text m_giftCountTxt;
    public GameObject m_renameBtn;

    public GameObject m_unionInfoPanel;
    public GameObject m_unionActivityPanel;
    /// <summary>
    /// Row template at child index 0 of the member list content. It is deactivated in OnInit and
    /// only cloned, which is why ShowUnionMember starts filling at child index 1.
    /// </summary>
    public GameObject m_memberInfoItem;
    public GameObject m_memberInfoItemParent;
    public InputField m_inputField;
    /// <summary>
    /// Chat line template. Unlike the member template, it stays child 0 of its parent and is filled
    /// like any other chat line.
    /// </summary>
    public GameObject m_chatItem;
    public GameObject m_chatItemParent;

    public GameObject m_ActivityUnionBoss;
    public GameObject m_ActivityUnionBattle;

    /// <summary>
    /// Guide arrow pointing at the sign button. It is shown only while the tutorial task check in
    /// OnShow holds, and it is hidden again by OnSign.
    /// </summary>
    GameObject m_guideObj;
    /// <summary>
    /// Rest position of the guide arrow, read once in OnInit. OnUpdate bobs the arrow around this
    /// point every frame.
    /// </summary>
    Vector2 m_guidePos;
    /// <summary>
    /// Seconds the guide arrow has been animating, and the phase of its sine bob. It is reset only
    /// in OnInit.
    /// </summary>
    float m_accTime;

    //ActivityUnionBoss
    public Text m_UnionBossFightNumTxt;
    public Text m_UnionBossFightStateTxt;
    public Text m_UnionBossStrengthRewardTxt;
    public Text m_UnionBossDiamondRewardTxt;
    public Text m_UnionBossGoldRewardTxt;
    public Slider m_UnionBossHpSlider;
    public Text m_UnionBossNameTxt;
    public Button m_UnionBossFightBtn;

    //ActivityUnionBattle
    public Text m_mineUnionBattleNameTxt;
    public Text m_enemyUnionBattleNameTxt;
    public Slider m_mineUnionBattleHp;
    public Slider m_enemyUnionBattleHp;
    public Text m_unionBattleFightNum;
    public Button m_unionBattleFightBtn;
    public Text m_unionBattleFightBtnTxt;

    public override string bundle
    {
        get
        {
            return "union";
        }
    }

    public override void OnInit()
    {
        // Places this window one sorting layer above the main window so it draws on top of it.
        SortingOrder = SingletonWindow<MainWindow>.instance.SortingOrder + 1;
        m_unionNameTxt = Find<Text>("TitlePanel/UnionName/Text");
        m_unionActivityTxt = Find<Text>("TitlePanel/UnionActivity/Text");
        m_unionMemberNumTxt = Find<Text>("TitlePanel/UnionMemberNum/Text");
        m_unionRankTxt = Find<Text>("BottomPanel/UnionRank/Text");
        m_unionSignTxt = Find<Text>("BottomPanel/SignButton/Text");
        m_renameBtn = this.Find("TitlePanel/RenameBtn");
        m_inputField = this.Find<InputField>("ChatPanel/InputField");
        m_chatItem = Find("ChatPanel/ChatContent/Viewport/Content/ChatItemGo");
        // The parent of the chat template is the scroll content. ShowChatPanel and ShowNewMessage
        // count and reuse its children as chat lines.
        m_chatItemParent = m_chatItem.transform.parent.gameObject;
        m_giftCountTxt = this.Find<Text>("BottomPanel/GiftButton/Point/Text");

        m_guideObj = this.Find("Guide");
        // Captures the arrow's layout position before OnShow moves it, so the bob in OnUpdate has
        // a fixed centre.
        m_guidePos = Find<RectTransform>("Guide").anchoredPosition;
        m_accTime = 0;

        Register(Find("ReturnBtn")).onClick = OnReturn;
        Register(Find("BottomPanel/UnionRankBtn")).onClick = OnRank;
        Register(Find("TitlePanel/RenameBtn")).onClick = OnRename;
        Register(Find("BottomPanel/SignButton")).onClick = OnSign;
        Register(Find("BottomPanel/GiftButton")).onClick = OnGift;
        Register(Find("ChatPanel/Button")).onClick = OnSendChat;
        Register(Find("ContainPanel/TabPanel/UnionActivityTabBtn")).onClick = OnTabUnionActivity;
        Register(Find("ContainPanel/TabPanel/UnionInfoTabBtn")).onClick = OnTabUnionInfo;

        m_unionInfoPanel = this.Find("ContainPanel/UnionInfoPanel");
        m_unionActivityPanel = this.Find("ContainPanel/UnionActivityPanel");

        // Member rows live under the info panel's scroll content. Every sibling after this
        // template is a reusable row.
        m_memberInfoItem = m_unionInfoPanel.transform.Find("Scroll View/Viewport/Content/ItemGo").gameObject;
        m_memberInfoItem.SetActive(false);
        m_memberInfoItemParent = m_memberInfoItem.transform.parent.gameObject;

        m_ActivityUnionBoss = m_unionActivityPanel.transform.Find("Scroll View/Viewport/Content/UnionBossItem").gameObject;
        m_ActivityUnionBattle = m_unionActivityPanel.transform.Find("Scroll View/Viewport/Content/UnionBattleItem").gameObject;

        m_UnionBossFightNumTxt = m_ActivityUnionBoss.transform.Find("FightNumTip/FightNumTxt").GetComponent<Text>();
        m_UnionBossFightStateTxt = m_ActivityUnionBoss.transform.Find("FightBtn/Text").GetComponent<Text>();
        m_UnionBossStrengthRewardTxt = m_ActivityUnionBoss.transform.Find("Reward/Strength/Text").GetComponent<Text>();
        m_UnionBossDiamondRewardTxt = m_ActivityUnionBoss.transform.Find("Reward/Diamond/Text").GetComponent<Text>();
        m_UnionBossGoldRewardTxt = m_ActivityUnionBoss.transform.Find("Reward/Gold/Text").GetComponent<Text>();
        m_UnionBossNameTxt = m_ActivityUnionBoss.transform.Find("BossName").GetComponent<Text>();
        m_UnionBossHpSlider = m_ActivityUnionBoss.transform.Find("BossHp").GetComponent<Slider>();
        m_UnionBossFightBtn = m_ActivityUnionBoss.transform.Find("FightBtn").gameObject.GetComponent<Button>();
        // Fight buttons are bound here once. ShowUnionBoss and ShowUnionBattle only toggle their
        // interactable state afterwards.
        Register(m_UnionBossFightBtn.gameObject).onClick = OnFightUnionBoss;

        m_mineUnionBattleNameTxt = m_ActivityUnionBattle.transform.Find("MineBossHp/Name").GetComponent<Text>();
        m_mineUnionBattleHp = m_ActivityUnionBattle.transform.Find("MineBossHp").GetComponent<Slider>();
        m_enemyUnionBattleNameTxt = m_ActivityUnionBattle.transform.Find("OtherBossHp/Name").GetComponent<Text>();
        m_enemyUnionBattleHp = m_ActivityUnionBattle.transform.Find("OtherBossHp").GetComponent<Slider>();
        m_unionBattleFightBtn = m_ActivityUnionBattle.transform.Find("FightBtn").GetComponent<Button>();
        m_unionBattleFightBtnTxt = m_unionBattleFightBtn.transform.Find("Text").GetComponent<Text>();
        m_unionBattleFightNum = m_ActivityUnionBattle.transform.Find("FightNumTip/FightNumTxt").GetComponent<Text>();
        Register(m_unionBattleFightBtn.gameObject).onClick = OnFightUnionBattle;

        // The base init runs last, after all widget fields and handlers are in place.
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // Tells UserMgr that task item 5 has been seen before the union data is requested.
        SingletonManager<UserMgr>.instance.SeeTaskItem(5);
        SingletonManager<UnionMgr>.instance.ReqUnionInfo();
        // The callback fills the screen once UnionMgr has the data requested on the line above.
        // All reads of UserUnionInfo happen inside it, after the response arrives.
        Singleton<EventManager>.instance.RegistEvent(NetEventType.OnGetUnionData, this, (a) =>
        {
            m_unionNameTxt.text = SingletonManager<UnionMgr>.instance.UserUnionInfo.Name;
            m_unionActivityTxt.text = SingletonManager<UnionMgr>.instance.GetUnionTotalActivity().ToString();
            m_unionMemberNumTxt.text = string.Format("{0}/{1}", SingletonManager<UnionMgr>.instance.UserUnionInfo.CurrentMember, SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember);
            // A ranking of 0 means the union has no rank, and a fixed placeholder text is shown
            // instead of the number.
            if (SingletonManager<UnionMgr>.instance.UserUnionInfo.NewRanking != 0)
            {
                m_unionRankTxt.text = SingletonManager<UnionMgr>.instance.UserUnionInfo.NewRanking.ToString();
            }
            else
            {
                m_unionRankTxt.text = "暂无";
            }
            // The rename button is visible only to the union president.
            m_renameBtn.SetActive(SingletonManager<UnionMgr>.instance.IsUserPresident());
            ShowSignBtn();
            // Each data load resets the view to the info tab. Passing nulls is allowed because
            // OnTabUnionInfo ignores its arguments.
            OnTabUnionInfo(null, null);
            // Rows are built in a coroutine because ShowUnionMember creates at most one new row
            // per frame.
            m_mono.StartCoroutine(ShowUnionMember());
            ShowChatPanel();
            ShowGiftCount(null);
            RefreshUnionRedPoint(null);
        });

        //新手引导
        m_guideObj.SetActive(false);
        // The sign-in guide appears only while the current mission task ID is 5.
        if (SingletonManager<MissionMgr>.instance.taskInfo.ID == 5)
        {
            m_guideObj.SetActive(true);
            // This position is replaced on the next OnUpdate, which writes m_guidePos plus the bob
            // offset.
            m_guideObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(390, 260);
            Find<Text>("Guide/Text").text = string.Format("{0}", Util.GetContent("UnionSign_Guide"));
        }
    }

    public override void OnUpdate()
    {
        if (m_guideObj.activeSelf)
        {
            m_accTime += Time.deltaTime;
            // The offset is a sine with amplitude 5 and a period of 2 seconds. At m_accTime 0.5 it
            // is sin(0.5π)*5 = 5, and at 1.0 it is back to 0.
            var y = Mathf.Sin(m_accTime * Mathf.PI) * 5;
            m_guideObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_guidePos.x, m_guidePos.y + y);
        }
        base.OnUpdate();
    }

    void ShowSignBtn()
    {
        // Picks the sign button caption from UnionMgr's signed flag. UnionSignSuccessfully calls
        // this again after a sign-in.
        if (!SingletonManager<UnionMgr>.instance.IsUnionSign())
        {
            m_unionSignTxt.text = Util.GetContent("UnSign");
        }
        else
        {
            m_unionSignTxt.text = Util.GetContent("Signed");
        }
    }

    //显示联盟成员列表
    public IEnumerator ShowUnionMember()
    {
        var i = 1;
        for (i = 1; i < m_memberInfoItemParent.transform.childCount; i++)
        {
            ShowMemberInfoItem(m_memberInfoItemParent.transform.GetChild(i), SingletonManager<UnionMgr>.instance.GetUnionMember(i - 1));
        }

        // i carries over from the for loop, so cloning starts at the first member that has no row
        // yet.
        while (i <= SingletonManager<UnionMgr>.instance.GetUnionMember().Count)
        {
            var tmp = GameObject.Instantiate(m_memberInfoItem);
            // The new row is parented under the template's parent, the same content object that
            // the for loop walks.
            tmp.transform.SetParent(m_memberInfoItem.transform.parent);
            tmp.transform.localScale = Vector3.one;
            tmp.transform.localPosition = Vector3.zero;
            tmp.SetActive(true);
            ShowMemberInfoItem(tmp.transform, SingletonManager<UnionMgr>.instance.GetUnionMember(i - 1));
            // Yields after each new row, which spreads the cost of large lists over several
            // frames.
            yield return new WaitForEndOfFrame();
            i++;
        }
    }
    void UnionSignSuccessfully(object[] param)
    {
        ShowSignBtn();
    }

    //显示联盟副本
    public void ShowUnionBoss()
    {
        // Only the boss at index 0 is shown. With no current boss the whole boss item is hidden
        // and nothing else is updated.
        var guildBoss = SingletonManager<UnionMgr>.instance.GetCurUnionBoss(0);
        if (guildBoss == null)
        {
            m_ActivityUnionBoss.SetActive(false);
            return;
        }
        m_ActivityUnionBoss.SetActive(true);

        // A killed boss swaps the HP bar for a state label and locks the fight button.
        if (guildBoss.IsKill)
        {
            m_ActivityUnionBoss.transform.Find("BossHp").gameObject.SetActive(false);
            m_ActivityUnionBoss.transform.Find("BossStateTxt").gameObject.SetActive(true);
            m_UnionBossFightStateTxt.text = Util.GetContent("Killed");
            m_UnionBossFightBtn.interactable = false;
        }
        else
        {
            m_ActivityUnionBoss.transform.Find("BossHp").gameObject.SetActive(true);
            m_ActivityUnionBoss.transform.Find("BossStateTxt").gameObject.SetActive(false);
            m_UnionBossFightStateTxt.text = Util.GetContent("Battle");
            m_UnionBossFightBtn.interactable = true;

            // The daily fight limit is 2 for paid users and 1 otherwise. At the limit the button
            // is locked. A paid user with one fight used keeps the button enabled, and the caption
            // changes to the "Battled" text. For example, Paid with BossFightCount 1 gives val 2,
            // which fails the first check and passes the second.
            var val = SingletonManager<UserMgr>.instance.Paid ? 2 : 1;
            if (SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount == val)
            {
                m_UnionBossFightBtn.interactable = false;
            }
            else if (SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount == 1 && SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount < val)
            {
                m_UnionBossFightStateTxt.text = Util.GetContent("Battled");
            }
        }
        // Shows fighters so far against the union's member capacity, for example 7/30.
        m_UnionBossFightNumTxt.text = string.Format("{0}/{1}", SingletonManager<UnionMgr>.instance.UnionBossFighterCount, SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember);

        // The boss name comes from config: the boss's hurdle level gives the boss role ID, and the
        // role table gives the name.
        var hurdleLevel = Singleton<HurdleLevelBaseManager>.instance.Find(guildBoss.HurdleLevelID, -1, -1);
        var bossRoleID = hurdleLevel.BossID;
        var monsterInfo = Singleton<RoleBaseManager>.instance.Find(bossRoleID, -1, -1);
        m_UnionBossNameTxt.text = ":" + monsterInfo.Name;
        // RefreshUnionMonsterHp reads the same boss again without a null check, so it depends on
        // ShowUnionBoss having found one.
        RefreshUnionMonsterHp();
    }

    public void RefreshUnionMonsterHp()
    {
        var guildBoss = SingletonManager<UnionMgr>.instance.GetCurUnionBoss(0);

        // The HP ratio uses float division. For example, 300 of 1200 gives a slider value of 0.25.
        // Integer division would give 0.
        m_UnionBossHpSlider.value = (float)guildBoss.CurrentHp / guildBoss.Hp;
        m_UnionBossStrengthRewardTxt.text = guildBoss.Strength.ToString();
        m_UnionBossDiamondRewardTxt.text = guildBoss.Diamond.ToString();
        m_UnionBossGoldRewardTxt.text = guildBoss.GoldCoin.ToString();
    }

    //显示联盟战斗
    public void ShowUnionBattle()
    {
        // Either boss may be missing. The item hides only when both are null, and otherwise each
        // side shows or hides its own bar and name.
        var mineBoss = SingletonManager<UnionMgr>.instance.m_mineBoss;
        var enemyBoss = SingletonManager<UnionMgr>.instance.m_enemyBoss;
        if (null == mineBoss && null == enemyBoss)
        {
            m_ActivityUnionBattle.SetActive(false);
            return;
        }
        m_ActivityUnionBattle.SetActive(true);

        if (mineBoss != null)
        {
            m_mineUnionBattleHp.gameObject.SetActive(true);
            m_mineUnionBattleNameTxt.gameObject.SetActive(true);
            m_mineUnionBattleNameTxt.text = mineBoss.Name;
            m_mineUnionBattleHp.value = (float)mineBoss.CurrentHp / mineBoss.Hp;
        }
        else
        {
            m_mineUnionBattleHp.gameObject.SetActive(false);
            m_mineUnionBattleNameTxt.gameObject.SetActive(false);
        }
        // The fight button, fighter count and enemy bar need an enemy boss. Without one, they are
        // hidden and the button is locked.
        if (enemyBoss != null)
        {
            m_unionBattleFightNum.transform.parent.gameObject.SetActive(true);
            m_unionBattleFightNum.text = SingletonManager<UnionMgr>.instance.UnionWarFighterCount + "/" + SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember;
            m_unionBattleFightBtn.interactable = true;
            m_enemyUnionBattleHp.gameObject.SetActive(true);
            m_enemyUnionBattleNameTxt.gameObject.SetActive(true);
            m_enemyUnionBattleNameTxt.text = enemyBoss.Name;
            m_enemyUnionBattleHp.value = (float)enemyBoss.CurrentHp / enemyBoss.Hp;
            m_unionBattleFightBtnTxt.text = Util.GetContent("Battle");

            // Uses the same limit rule as the union boss, applied to GuildFightCount: 2 fights for
            // paid users, 1 otherwise, with the "Battled" caption after a paid user's first fight.
            var val = SingletonManager<UserMgr>.instance.Paid ? 2 : 1;
            if (SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount == val)
            {
                m_unionBattleFightBtn.interactable = false;
            }
            else if (SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount == 1 && SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount < val)
            {
                m_unionBattleFightBtnTxt.text = Util.GetContent("Battled");
            }
        }
        else
        {
            m_unionBattleFightNum.transform.parent.gameObject.SetActive(false);
            m_unionBattleFightBtn.interactable = false;
            m_enemyUnionBattleHp.gameObject.SetActive(false);
            m_enemyUnionBattleNameTxt.gameObject.SetActive(false);
        }
    }

    //显示聊天
    public void ShowChatPanel()
    {
        int i = 0;
        for (; i < m_chatItemParent.transform.childCount; i++)
        {
            var txt = m_chatItemParent.transform.GetChild(i).GetComponent<Text>();
            if (SingletonManager<ChatMgr>.instance.GetContent(i) == string.Empty)
            {
                txt.gameObject.SetActive(false);
            }
            else
            {
                txt.gameObject.SetActive(true);
                txt.text = SingletonManager<ChatMgr>.instance.GetContent(i);
            }
        }

        // i continues from the first loop, so clones are made only for list entries past the
        // existing children.
        for (; i < SingletonManager<ChatMgr>.instance.UnionChatlist.Count; i++)
        {
            var chatItem = GameObject.Instantiate(m_chatItem);
            chatItem.transform.SetParent(m_chatItemParent.transform);
            chatItem.transform.localPosition = Vector3.zero;
            chatItem.transform.localScale = Vector3.one;
            var txt = chatItem.GetComponent<Text>();
            if (SingletonManager<ChatMgr>.instance.GetContent(i) == string.Empty)
            {
                txt.gameObject.SetActive(false);
            }
            else
            {
                txt.gameObject.SetActive(true);
                txt.text = SingletonManager<ChatMgr>.instance.GetContent(i);
            }
        }
    }

    /// <summary>
    /// Event handler for a single incoming chat message, passed as the first argument. An empty
    /// message is ignored.
    /// </summary>
    public void ShowNewMessage(object[] objs)
    {
        var msg = objs[0] as string;
        if (msg == string.Empty)
        {
            return;
        }
        GameObject go = null;
        // Once the line count reaches ChatMgr's MaxChatNum, the oldest line (first child) is moved
        // to the end and reused. The number of chat objects therefore stops growing at that limit.
        if (m_chatItemParent.transform.childCount >= SingletonManager<ChatMgr>.instance.MaxChatNum)
        {
            go = m_chatItemParent.transform.GetChild(0).gameObject;
            go.transform.SetAsLastSibling();
        }
        else
        {
            go = GameObject.Instantiate(m_chatItem);
            go.transform.SetParent(m_chatItemParent.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        var txt = go.GetComponent<Text>();
        txt.gameObject.SetActive(true);
        txt.text = msg;
        // Scrolling waits a frame so the layout can include the new line before the view jumps to
        // the bottom.
        m_mono.StartCoroutine(RepositionScrollView());
    }

    public void ShowGiftCount(object[] objs)
    {
        m_giftCountTxt.text = SingletonManager<UnionMgr>.instance.UnionGiftCount.ToString();
    }


    void ShowUnionActivity(object[] param)
    {
        ShowUnionBoss();
        ShowUnionBattle();
    }

    /// <summary>
    /// Sets each red-dot badge from UnionMgr's state. The sign badge shows while unsigned, and the
    /// activity tab badge shows when either the boss or the union fight wants attention. The boss
    /// fight button badge shows only for a living boss that the user has not fought yet. The gift
    /// badge shows while the gift count is above 0.
    /// </summary>
    void RefreshUnionRedPoint(object[] param)
    {
        this.Find("BottomPanel/SignButton/Point").SetActive(!SingletonManager<UnionMgr>.instance.IsUnionSign());
        var unionBoss = SingletonManager<UnionMgr>.instance.GetCurUnionBoss(0);
        this.Find("ContainPanel/TabPanel/UnionActivityTabBtn/Point").SetActive(SingletonManager<UnionMgr>.instance.IsShowUnionBossRedPoint()
            || SingletonManager<UnionMgr>.instance.IsShowUnionFightRedPoint());
        this.Find("ContainPanel/UnionActivityPanel/Scroll View/Viewport/Content/UnionBossItem/FightBtn/Point").SetActive(unionBoss != null && !unionBoss.IsKill && SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount == 0);
        this.Find("BottomPanel/GiftButton/Point").SetActive(SingletonManager<UnionMgr>.instance.UnionGiftCount > 0);
    }

    public IEnumerator RepositionScrollView()
    {
        // Waiting until the end of the frame lets the content resize first. A vertical normalized
        // position of 0 then scrolls to the bottom, where the newest message is.
        yield return new WaitForEndOfFrame();
        this.Find<ScrollRect>("ChatPanel/ChatContent").verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// 刷新成员信息
    /// </summary>
    public void ShowMemberInfoItem(Transform obj, GuildMemberEntity info)
    {
        // A null member means no member exists at this row's index, so the row is hidden.
        // ShowUnionMember relies on this for rows left over after members leave.
        if (null == info)
        {
            obj.gameObject.SetActive(false);
            return;
        }

        obj.gameObject.SetActive(true);
        obj.Find("NickNameTxt").GetComponent<Text>().text = info.MemberName;
        // Member types other than these three leave the career text unchanged from whatever the
        // row showed before.
        switch (info.Type)
        {
            case (int)MemberType.President:
                obj.Find("CareerTxt").GetComponent<Text>().text = Singleton<LanguageBaseManager>.instance.Find("President").chinese;
                break;
            case (int)MemberType.VicePresident:
                obj.Find("CareerTxt").GetComponent<Text>().text = Singleton<LanguageBaseManager>.instance.Find("VicePresident").chinese;
                break;
            case (int)MemberType.Member:
                obj.Find("CareerTxt").GetComponent<Text>().text = Singleton<LanguageBaseManager>.instance.Find("Member").chinese;
                break;
        }
        obj.Find("ActivityNumTxt").GetComponent<Text>().text = info.ActiveValue.ToString();

        // Online members show the online text and never get a kick button.
        if (info.IsOnLine)
        {
            obj.Find("LastStateTxt").GetComponent<Text>().text = Singleton<LanguageBaseManager>.instance.Find("OnLine").chinese;
            obj.Find("KickBtn").gameObject.SetActive(false);
        }
        else
        {
            // DownLineTime is parsed as a tick count and subtracted from the current local ticks.
            // Example: 90 minutes offline gives TotalDays of about 0.06 and TotalHours of 1.5, so
            // the hours text shows 1. Values are truncated, not rounded.
            var span = new TimeSpan(DateTime.Now.Ticks - long.Parse(info.DownLineTime));
            if (span.TotalDays >= 1)
            {
                obj.Find("LastStateTxt").GetComponent<Text>().text = string.Format(Singleton<LanguageBaseManager>.instance.Find("Offline3").chinese, (int)span.TotalDays);
            }
            else if (span.TotalHours >= 1)
            {
                obj.Find("LastStateTxt").GetComponent<Text>().text = string.Format(Singleton<LanguageBaseManager>.instance.Find("Offline2").chinese, (int)span.TotalHours);
            }
            else
            {
                obj.Find("LastStateTxt").GetComponent<Text>().text = string.Format(Singleton<LanguageBaseManager>.instance.Find("Offline1").chinese, (int)span.TotalMinutes);
            }
            // The kick button appears only on other members' rows, only for a president or vice
            // president, and only when the member has been offline for at least the number of days
            // in const entry 19. Every other case hides it, which clears buttons left on reused
            // rows.
            if (SingletonManager<UserMgr>.instance.UserID != info.MemberID)
            {
                if (SingletonManager<UnionMgr>.instance.IsUserPresident() || SingletonManager<UnionMgr>.instance.IsUserVicePresidend())
                {
                    if (span.TotalDays >= Singleton<ConstConfigBaseManager>.instance.Find(19).Param)
                    {
                        var kickBtn = obj.Find("KickBtn").gameObject;
                        kickBtn.SetActive(true);
                        // Rebinding on every refresh points a reused row's button at the member it
                        // shows now.
                        OnClickKickOutUnion(info.MemberID, kickBtn);
                    }
                    else
                    {
                        obj.Find("KickBtn").gameObject.SetActive(false);
                    }
                }
                else
                {
                    obj.Find("KickBtn").gameObject.SetActive(false);
                }
            }
            else
            {
                obj.Find("KickBtn").gameObject.SetActive(false);
            }
        }
    }

    public override void RegistEvents()
    {
        base.RegistEvents();

        // Each union event below redraws only the part it affects. Membership changes update the
        // member counter and rebuild the rows through ShowUnionMember.
        RegistEvent(UIEventType.OnUnionActivityValueChanged, (a) =>
         {
             m_unionActivityTxt.text = SingletonManager<UnionMgr>.instance.GetUnionTotalActivity().ToString();
             m_mono.StartCoroutine(ShowUnionMember());
         });
        RegistEvent(UIEventType.OnBroadKickMemeber, (a) =>
        {
            m_unionMemberNumTxt.text = string.Format("{0}/{1}", SingletonManager<UnionMgr>.instance.UserUnionInfo.CurrentMember, SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember);
            m_mono.StartCoroutine(ShowUnionMember());
        });
        RegistEvent(UIEventType.OnBroadMemberExit, (a) =>
        {
            m_unionMemberNumTxt.text = string.Format("{0}/{1}", SingletonManager<UnionMgr>.instance.UserUnionInfo.CurrentMember, SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember);
            m_mono.StartCoroutine(ShowUnionMember());
        });
        RegistEvent(UIEventType.OnBroadMemberJoin, (a) =>
        {
            m_unionMemberNumTxt.text = string.Format("{0}/{1}", SingletonManager<UnionMgr>.instance.UserUnionInfo.CurrentMember, SingletonManager<UnionMgr>.instance.UserUnionInfo.MaxMember);
            m_mono.StartCoroutine(ShowUnionMember());
        });

        RegistEvent(UIEventType.OnBroadMememberState, (a) =>
        {
            m_mono.StartCoroutine(ShowUnionMember());
        });
        RegistEvent(UIEventType.OnBroadMememberMemberChangeName, (a) =>
         {
             m_mono.StartCoroutine(ShowUnionMember());
         });

        RegistEvent(UIEventType.OnUpdateUnionName, (a) =>
        {
            m_unionNameTxt.text = SingletonManager<UnionMgr>.instance.UserUnionInfo.Name;
        });
        // The remaining handlers take the event's argument array directly, matching the object[]
        // signature of these methods.
        RegistEvent(UIEventType.OnBroadMememberChat, ShowNewMessage);
        RegistEvent(UIEventType.OnRefreshUnionGift, ShowGiftCount);
        RegistEvent(UIEventType.OnRefreshUnionActivity, ShowUnionActivity);
        RegistEvent(UIEventType.OnUnionSignSuccessfully, UnionSignSuccessfully);
        RegistEvent(UIEventType.OnRefreshUnionRedPoint, RefreshUnionRedPoint);

        RegistEvent(UIEventType.OnUnionFightInfoChange, (a) =>
        {
            ShowUnionBattle();
        });
        RegistEvent(UIEventType.OnUnionBossChanged, (a) =>
        {
            ShowUnionBoss();
        });
    }

    /// <summary>
    /// Assigning onClick replaces any earlier handler on the button, so only the latest member ID
    /// is used. The ID is captured and looked up again at click time to fill the member name into
    /// the confirmation text. The kick request is sent only if the user confirms.
    /// </summary>
    public void OnClickKickOutUnion(string ID, GameObject go)
    {
        Register(go).onClick = (a, b) =>
          {
              Util.ShowConfirmAndCancleWindow(string.Format(Util.GetContent("IsSureKickMemeber"), SingletonManager<UnionMgr>.instance.FindUnionMember(ID).MemberName), () =>
              {
                  SingletonManager<UnionMgr>.instance.UnionKickMember(ID);
              });
          };
    }

    public void OnReturn(GameObject go, PointerEventData data)
    {
        Close();
    }

    //签到
    public void OnSign(GameObject go, PointerEventData data)
    {
        // Signing in ends the sign-in guide, so the arrow is hidden before the request is sent.
        if(m_guideObj.activeSelf)
        {
            m_guideObj.SetActive(false);
        }
        SingletonManager<UnionMgr>.instance.UnionSign();
    }

    //联盟排行榜
    public void OnRank(GameObject go, PointerEventData data)
    {
        // Opens the rank window first, then closes this one.
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.RankWindow, null, true, 1);
        Close();
        Util.Log("Rank");
    }

    public void OnTabUnionInfo(GameObject go, PointerEventData data)
    {
        m_unionInfoPanel.SetActive(true);
        m_unionActivityPanel.SetActive(false);
    }

    public void OnTabUnionActivity(GameObject go, PointerEventData data)
    {
        // If the activity system is not open yet, the toggles are set back to the info tab and the
        // panels are left unchanged. The call with true is presumably what shows the player a
        // reason, but that is not shown here.
        if (!Util.CheckSystemIsOpen("unionActivity", true))
        {
            Find<Toggle>("ContainPanel/TabPanel/UnionActivityTabBtn").isOn = false;
            Find<Toggle>("ContainPanel/TabPanel/UnionInfoTabBtn").isOn = true;
            return;
        }
        m_unionInfoPanel.SetActive(false);
        m_unionActivityPanel.SetActive(true);
        // Opening the tab redraws both activities from current UnionMgr data.
        ShowUnionBoss();
        ShowUnionBattle();
    }

    public void OnRename(GameObject go, PointerEventData data)
    {
        // The callback runs after the rename window is created and marks it as renaming the union
        // rather than something else.
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.ChangeNameWindow, (objs) =>
        {
            SingletonWindow<ChangeNameWindow>.instance.changeNameType = ChangeNameType.UnionName;
        }, true);
        Util.Log("OnRename");
    }

    public void OnGift(GameObject go, PointerEventData data)
    {
        Util.Log("OnGift");
        SingletonManager<UnionMgr>.instance.ReqUnionGift();
    }
    public void OnSendChat(GameObject go, PointerEventData data)
    {
        // Empty input sends nothing. Otherwise the text goes through FilterMgr, which replaces
        // characters with '*', and the input is cleared after sending.
        var msg = m_inputField.text;
        if (msg == string.Empty)
        {
            return;
        }
        SingletonManager<UnionMgr>.instance.UnionChat(SingletonManager<FilterMgr>.instance.Filter(msg, '*'));
        m_inputField.text = string.Empty;
    }

    //挑战联盟boss
    public void OnFightUnionBoss(GameObject go, PointerEventData data)
    {
        if (SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount == 2)
        {
            return;
        }
        // BossFightCount picks the action. At 0 the fight starts at once. At 1 a confirm dialog
        // shows the Diamond price of prop 108 and fights only on confirmation. At 2 nothing
        // happens. Any other value also does nothing.
        switch (SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightCount)
        {
            case 2:
                return;
            case 1:
                Util.ShowConfirmAndCancleWindow(string.Format(Util.GetContent("UnionBossReActack"), Singleton<PropBaseManager>.instance.Find(108).Diamond), () =>
                {
                    SingletonManager<UnionMgr>.instance.FightUnionBoss();
                });
                break;
            case 0:
                SingletonManager<UnionMgr>.instance.FightUnionBoss();
                break;
        }
    }

    //挑战联盟战
    public void OnFightUnionBattle(GameObject go, PointerEventData data)
    {
        // A union ranked 1 is told so and cannot start a union battle.
        if (SingletonManager<UnionMgr>.instance.UserUnionInfo.NewRanking == 1)
        {
            Util.ShowComfirmWindow(Util.GetContent("YouAreNo1"), null);
            return;
        }

        if (SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount == 2)
        {
            return;
        }

        // This follows the same pattern as the boss fight, using GuildFightCount. The first attack
        // is free of prompts, and the second asks for confirmation with the Diamond price of prop
        // 109 before matching.
        if (SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount == 0)
        {
            SingletonManager<UnionMgr>.instance.FightMatchUnionBoss();
        }
        else if (SingletonManager<UnionMgr>.instance.MineUnionInfo.GuildFightCount == 1)
        {
            Util.ShowConfirmAndCancleWindow(string.Format("是否消耗{0}钻再次攻击?", Singleton<PropBaseManager>.instance.Find(109).Diamond), () =>
            {
                SingletonManager<UnionMgr>.instance.FightMatchUnionBoss();
            });
        }
    }
}
