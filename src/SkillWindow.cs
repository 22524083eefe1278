/*
 * Runs the skill screen: a list of owned roles as toggles, the selected role's two special skills
 * with level, texts, unlock or upgrade prices and affordability markers, and a purchase counter
 * for the role. OnInit clones skill panel "1" into a mirrored panel "2". OnShow builds the role
 * list, which picks the displayed role and then calls RefreshSkills. The click handlers check gold
 * or diamonds against table rows and hand the change to SkillMgr without redrawing themselves; the
 * panels are redrawn when the OnUserDataChanged or OnSelectSkill events arrive. m_selectRole is
 * the state shared by the role list, the redraw and every handler.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 技能
/// </summary>
public class SkillWindow : SingletonWindow<SkillWindow>
{
    /// <summary>
    /// Content container that role entries are parented under and looked up in by role ID name.
    /// </summary>
    RectTransform m_roleListParent;
    /// <summary>
    /// Hidden template entry, cloned once per displayed role.
    /// </summary>
    GameObject m_roleListUnit;
    /// <summary>
    /// Role whose skills are displayed; RefreshRoles sets it to the user's current role, and
    /// OnClickRole changes only this field, not UserMgr.SelectRole.
    /// </summary>
    int m_selectRole;
    GameObject m_guideObj;
    /// <summary>
    /// Resting anchored position of the guide; OnUpdate bobs it around this point.
    /// </summary>
    Vector2 m_guidePos;
    float m_accTime;
    /// <summary>
    /// Data for the window to reopen on close; Int32.MaxValue means there is none.
    /// </summary>
    int m_preWinData;

    /// <summary>
    /// Shake tween on a skill panel, paused before a new one starts so two never run together.
    /// </summary>
    Tween m_selectTween;
    /// <summary>
    /// Skill icons by skill ID, filled by SetIcon's load callback and kept across shows so later
    /// redraws skip the load.
    /// </summary>
    Dictionary<int, Sprite> m_iconCache = new Dictionary<int, Sprite>();

    public override string bundle
    {
        get
        {
            return "Skill";
        }
    }

    public override void OnInit()
    {
        m_roleListParent = Find<RectTransform>("Panel/RoleList/Viewport/Content");
        m_roleListUnit = Find("Panel/RoleList/Viewport/Content/Role");
        m_roleListUnit.SetActive(false);

        m_guideObj = Find("Guide");
        // RegistEvents and RefreshSkills address "Panel/Skills/2", which exists only through this
        // clone of panel "1".
        GameObject obj = GameObject.Instantiate(Find("Panel/Skills/1"));
        obj.name = "2";
        obj.transform.SetParent(Find<Transform>("Panel/Skills"));
        // Mirrors panel 1 across the vertical axis: if panel 1 sits at (-200, 50), the clone goes
        // to (200, 50).
        obj.transform.localPosition = new Vector3(-Find<Transform>("Panel/Skills/1").localPosition.x, Find<Transform>("Panel/Skills/1").localPosition.y);
        // SetParent keeps the world transform by default, so local scale and rotation are reset to
        // match the template's layout.
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = Vector3.zero;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        // Runs first because it sets m_selectRole, which every later redraw and handler reads.
        RefreshRoles();

        if(SingletonWindow<MainWindow>.instance!=null && SingletonWindow<MainWindow>.instance.IsShow)
        {
            // Hides the main window's info and buttons while this window is open; OnClose restores
            // them.
            SingletonWindow<MainWindow>.instance.HideInfoAndBtn(true);
        }

        // A first argument is stored for OnClickClose; with no arguments the sentinel is stored,
        // so closing reopens nothing.
        m_preWinData = param.Length == 0 ? Int32.MaxValue : Convert.ToInt32(param[0]);

        m_accTime = 0.0f;
        // During task 3 the guide points at a different spot with the upgrade guide text;
        // otherwise it uses the general skill guide text.
        if(SingletonManager<MissionMgr>.instance.taskInfo.ID == 3)
        {
            m_guidePos = new Vector2(-38.0f, -60.0f);
            Find<Text>("Guide/Text").text = Util.GetContent("SkillUpgrade_Guide");
        }
        else
        {
            m_guidePos = new Vector2(515.0f, -189.0f);
            Find<Text>("Guide/Text").text = Util.GetContent("Skill_Guide");
        }

        base.OnShow(param);
    }

    public override void OnUpdate()
    {
        // Guide animation runs only while the guide is visible, which RefreshSkills ties to the
        // role owning zero purchases.
        if(m_guideObj.activeSelf)
        {
            m_accTime += Time.deltaTime;
            // Sine with period 2 seconds and amplitude 5 units: at 0.5 s the offset is +5, at 1.5
            // s it is -5. m_accTime restarts at zero in OnShow.
            float offset = Mathf.Sin(m_accTime * Mathf.PI) * 5.0f;
            m_guideObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_guidePos.x, m_guidePos.y + offset);
        }

        base.OnUpdate();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClose()
    {
        if (SingletonWindow<MainWindow>.instance != null && SingletonWindow<MainWindow>.instance.IsShow)
        {
            SingletonWindow<MainWindow>.instance.HideInfoAndBtn(false);
        }

        base.OnClose();
    }

    public override void RegistEvents()
    {
        Register(Find("Close"), true).onClick = OnClickClose;

        // i = 0 and 1 give panels "1" and "2"; all five buttons share OnClickUpgrade, which tells
        // them apart by panel name and by whether the button name contains "Diamond".
        for (int i = 0; i < 2; i++)
        {
            int num = i + 1;
            Register(Find(("Panel/Skills/" + num + "/Upgrade/Upgrade")), true).onClick = OnClickUpgrade;
            Register(Find(("Panel/Skills/" + num + "/Upgrade/UpgradeByDiamond")), true).onClick = OnClickUpgrade;
            Register(Find(("Panel/Skills/" + num + "/Lock/Unlock")), true).onClick = OnClickUpgrade;
            Register(Find(("Panel/Skills/" + num + "/Lock/PaidUnlockByGold")), true).onClick = OnClickUpgrade;
            Register(Find(("Panel/Skills/" + num + "/Lock/PaidUnlockByDiamond")), true).onClick = OnClickUpgrade;
        }

        Register(Find("Panel/Skills/1"), true).onClick = OnSelect;
        Register(Find("Panel/Skills/2"), true).onClick = OnSelect;

        Register(Find("Panel/BuyTime/Buy"), true).onClick = OnClickBuy;

        RegistEvent(UIEventType.OnSelectSkill, OnSelectSkill);
        RegistEvent(UIEventType.OnUserDataChanged, OnUserDataChanged);
        RegistEvent(UIEventType.OnUserPaid, OnUserPaid);

        base.RegistEvents();
    }

    void OnUserPaid(object[] param)
    {
        // Reruns the whole show with no arguments, so it also resets the stored return data to the
        // sentinel and re-chooses the guide text.
        OnShow();
    }

    void OnUserDataChanged(object[] param)
    {
        RefreshSkills();
    }

    void OnSelectSkill(object[] param)
    {
        RefreshSkills();
    }

    void RefreshRoles()
    {
        // HaveRole is a comma-separated list of role IDs; each entry must parse as an integer.
        string[] roleList = SingletonManager<UserMgr>.instance.HaveRole.Split(',');
        for (int i = 0; i < roleList.Length; i++)
        {
            Transform tran;
            int roleID = Convert.ToInt32(roleList[i]);
            RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(roleID, -1, -1, -1);
            // Roles of the TRANSFORM type get no entry in this list.
            if(roleBase.RoleType == (int)RoleType.TRANSFORM)
            {
                continue;
            }

            GameObject obj;
            // Existing entries are reused by name, so a repeated OnShow neither duplicates entries
            // nor registers their click twice.
            if (m_roleListParent.Find(roleID.ToString()))
            {
                tran = m_roleListParent.Find(roleID.ToString());
                obj = tran.gameObject;
            }
            else
            {
                obj = GameObject.Instantiate(m_roleListUnit);
                obj.name = roleID.ToString();
                tran = obj.transform;
                tran.SetParent(m_roleListParent);
                tran.localScale = Vector3.one;
                tran.localPosition = Vector3.zero;
                obj.SetActive(true);

                Register(obj, true).onClick = OnClickRole;
            }

            // Marks the role the user currently fights with, which may differ from the role being
            // viewed.
            tran.Find("Fight").gameObject.SetActive(roleBase.RoleID == SingletonManager<UserMgr>.instance.SelectRole);

            // If the user's current role is not in the list or was skipped, m_selectRole keeps its
            // earlier value.
            if (roleID == SingletonManager<UserMgr>.instance.SelectRole)
            {
                m_selectRole = roleID;
                obj.GetComponent<Toggle>().isOn = true;
            }

            // Loads asynchronously; the callback writes into this iteration's own tran, and a null
            // result leaves the icon unchanged.
            Main.ResManager.LoadImage("head", roleID.ToString(), (objs) =>
            {
                if(objs[0] == null)
                {
                    return;
                }

                tran.Find("Icon").gameObject.GetComponent<Image>().sprite = objs[0] as Sprite;
            });
        }

        RefreshSkills();
    }

    void RefreshSkills()
    {
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(m_selectRole, -1, -1, -1);
        // Skill IDs are '|'-separated; entry k is drawn into panel k+1.
        string[] skillList = roleBase.SpecialSkill.Split('|');
        for (int i = 0; i < skillList.Length; i++)
        {
            int skillID = Convert.ToInt32(skillList[i]);
            // A level below zero means locked; 10 is the highest level handled.
            int skillLevel = SingletonManager<SkillMgr>.instance.GetSkillLevel(skillID);
            // The current row is clamped to at least 0 and the next row to at most 10. Level 3
            // reads rows 3 and 4, level -1 reads rows 0 and 0 (the unlock price), level 10 reads
            // rows 10 and 10.
            SkillUpgradeBase upgradeBase = Singleton<SkillUpgradeBaseManager>.instance.Find(skillID, Math.Max(0, skillLevel), -1, -1);
            SkillUpgradeBase nextupgradeBase = Singleton<SkillUpgradeBaseManager>.instance.Find(skillID, Math.Min(10, skillLevel + 1), -1, -1);
            Find<Text>("Panel/Skills/" + (i + 1) + "/Name/Text").text = upgradeBase.Name;
            Find<Text>("Panel/Skills/" + (i + 1) + "/Descs/Desc").text = upgradeBase.Remark;
            if (skillLevel < 0)
            {
                Find<Text>("Panel/Skills/" + (i + 1) + "/Lv").text = string.Format("未解锁", skillLevel);
            }
            else
            {
                Find<Text>("Panel/Skills/" + (i + 1) + "/Lv").text = string.Format("{0}级", skillLevel);
            }
            Find("Panel/Skills/" + (i + 1) + "/Descs/UpDesc").SetActive(!(skillLevel == -1));
            Find<Text>("Panel/Skills/" + (i + 1) + "/Descs/UpDesc").text = upgradeBase.UpRemark;
            // Both button groups are hidden first; at level 10 neither is shown again.
            Find("Panel/Skills/" + (i + 1) + "/Upgrade").SetActive(false);
            Find("Panel/Skills/" + (i + 1) + "/Lock").SetActive(false);
            if (skillLevel < 0)
            {
                Find("Panel/Skills/" + (i + 1) + "/Lock").SetActive(true);
                // Unpaid users see only the gold unlock; paid users see the gold and diamond
                // unlock buttons instead.
                Find("Panel/Skills/" + (i + 1) + "/Lock/Unlock").SetActive(!SingletonManager<UserMgr>.instance.Paid);
                Find("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByGold").SetActive(SingletonManager<UserMgr>.instance.Paid);
                Find("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByDiamond").SetActive(SingletonManager<UserMgr>.instance.Paid);
                Find<Text>("Panel/Skills/" + (i + 1) + "/Lock/Unlock/Price").text = nextupgradeBase.GoldCoin.ToString();
                Find<Text>("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByGold/Price").text = nextupgradeBase.GoldCoin.ToString();
                Find<Text>("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByDiamond/Price").text = nextupgradeBase.Diamond.ToString();
            }
            else if (skillLevel > -1 && skillLevel < 10)
            {
                Find("Panel/Skills/" + (i + 1) + "/Upgrade").SetActive(true);
                // The gold upgrade is always offered, the diamond upgrade only to paid users.
                Find("Panel/Skills/" + (i + 1) + "/Upgrade/UpgradeByDiamond").SetActive(SingletonManager<UserMgr>.instance.Paid);
                Find<Text>("Panel/Skills/" + (i + 1) + "/Upgrade/Upgrade/Price").text = nextupgradeBase.GoldCoin.ToString();
                Find<Text>("Panel/Skills/" + (i + 1) + "/Upgrade/UpgradeByDiamond/Price").text = nextupgradeBase.Diamond.ToString();
            }

            int skillid = SingletonManager<SkillMgr>.instance.GetRoleSelectedSkill(m_selectRole);
            Find("Panel/Skills/" + (i + 1) + "/Check").SetActive(skillid == skillID);
            // Affordability markers compare the user's gold or diamonds with the next row,
            // whichever button group is visible.
            Find("Panel/Skills/" + (i + 1) + "/Upgrade/Upgrade/Point").SetActive(SingletonManager<UserMgr>.instance.Gold >= nextupgradeBase.GoldCoin);
            Find("Panel/Skills/" + (i + 1) + "/Upgrade/UpgradeByDiamond/Point").SetActive(SingletonManager<UserMgr>.instance.Diamond >= nextupgradeBase.Diamond);
            Find("Panel/Skills/" + (i + 1) + "/Lock/Unlock/Point").SetActive(SingletonManager<UserMgr>.instance.Gold >= nextupgradeBase.GoldCoin);
            Find("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByGold/Point").SetActive(SingletonManager<UserMgr>.instance.Gold >= nextupgradeBase.GoldCoin);
            Find("Panel/Skills/" + (i + 1) + "/Lock/PaidUnlockByDiamond/Point").SetActive(SingletonManager<UserMgr>.instance.Diamond >= nextupgradeBase.Diamond);

            // Draws the Spine upgrade effect one sorting step above this window so it appears over
            // the UI.
            Find("Panel/Skills/" + (i + 1) + "/SkillUP/Skeleton").GetComponent<MeshRenderer>().sortingOrder = SingletonWindow<SkillWindow>.instance.SortingOrder + 1;

            Sprite sp;
            m_iconCache.TryGetValue(skillID, out sp);
            // An uncached icon is loaded asynchronously and cached; until it arrives the panel
            // keeps its previous sprite.
            if(null == sp)
            {
                SetIcon(skillID, i +1);
            }
            else
            {
                Find<Image>("Panel/Skills/" + (i + 1) + "/Icon").sprite = sp;
            }
        }

        int skillNum = SingletonManager<SkillMgr>.instance.GetSkillNum(m_selectRole);
        // Paid users can own up to 10, others 2.
        int maxSkillNum = SingletonManager<UserMgr>.instance.Paid ? 10 : 2;
        // Row keyed by the first skill ID and the next count, clamped to the maximum. Unpaid with
        // 2 owned reads row 2 again; paid with 5 owned reads row 6.
        BuySkillBase buyBase = Singleton<BuySkillBaseManager>.instance.Find(Convert.ToInt32(skillList[0]), Math.Min(maxSkillNum, skillNum + 1), -1, -1);
        // Price is in gold for the first two, or for any unpaid user; from the third on for paid
        // users it is in diamonds.
        if (skillNum < 2 || !SingletonManager<UserMgr>.instance.Paid)
        {
            Find<Text>("Panel/BuyTime/Buy/Price").text = string.Format("{0}", buyBase.GoldCoin);
        }
        else
        {
            Find<Text>("Panel/BuyTime/Buy/Price").text = string.Format("{0}", buyBase.Diamond);
        }
        Find("Panel/BuyTime/Buy/Gold").SetActive(skillNum < 2 || !SingletonManager<UserMgr>.instance.Paid);
        Find("Panel/BuyTime/Buy/Diamond").SetActive(skillNum >= 2 && SingletonManager<UserMgr>.instance.Paid);

        // Shows owned/maximum, e.g. "2/10" for a paid user with two.
        Find<Text>("Panel/BuyTime/Tip").text = string.Format("当前拥有个数: {0}/{1}个", skillNum, maxSkillNum);

        if (skillNum < 2)
        {
            Find("Panel/BuyTime/Buy/Point").SetActive(SingletonManager<UserMgr>.instance.Gold >= buyBase.GoldCoin && skillNum < maxSkillNum);
        }
        else if (maxSkillNum == 10)
        {
            Find("Panel/BuyTime/Buy/Point").SetActive(SingletonManager<UserMgr>.instance.Diamond >= buyBase.Diamond && skillNum < maxSkillNum);
        }
        else
        {
            Find("Panel/BuyTime/Buy/Point").SetActive(false);
        }

        m_guideObj.SetActive(SingletonManager<SkillMgr>.instance.GetSkillNum(m_selectRole) == 0);
    }

    void SetIcon(int id, int idx)
    {
        // Icon names are keyed by the SkillID enum, so the integer ID is cast before lookup.
        string icon = SingletonManager<SkillMgr>.instance.IconName[(SkillID)id];
        Main.ResManager.LoadImage("skillicon", icon, (objs) =>
        {
            if (objs[0] == null)
            {
                return;
            }

            Sprite sp = objs[0] as Sprite;

            m_iconCache[id] = sp;

            // idx is captured at call time, so the sprite goes into that panel whenever the load
            // completes.
            Find<Image>("Panel/Skills/" + idx + "/Icon").sprite = sp;
        });
    }

    void OnClickClose(GameObject go, PointerEventData data)
    {
        // Reopens the story selection window with the stored data before closing this one.
        if(m_preWinData != Int32.MaxValue)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.SelectStoryWindow, null, true, m_preWinData);
        }
        Close();
    }

    void OnClickRole(GameObject go, PointerEventData data)
    {
        // Entry names are role IDs, set in RefreshRoles.
        int roleID = Convert.ToInt32(go.name);
        if (roleID == m_selectRole)
        {
            return;
        }

        m_selectRole =roleID;
        // Redraws only the skill panels; the role list itself is not rebuilt.
        go.GetComponent<Toggle>().isOn = true;

        RefreshSkills();
        Main.AudioManager.Play(SoundID.SelectRoleTipSound, false, null);
    }

    void OnClickBuy(GameObject go, PointerEventData data)
    {
        int skillNum = SingletonManager<SkillMgr>.instance.GetSkillNum(m_selectRole);
        int maxSkillNum = SingletonManager<UserMgr>.instance.Paid ? 10 : 2;
        // Refuses a purchase once the count equals the paid or unpaid maximum.
        if (skillNum == maxSkillNum)
        {
            SingletonWindow<FloatTipWindow>.instance.Show("次数已经满了");
            return;
        }

        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(m_selectRole, -1, -1, -1);
        string[] skillList = roleBase.SpecialSkill.Split('|');
        // Same row lookup as RefreshSkills, so the checked price matches the displayed one.
        BuySkillBase buyBase = Singleton<BuySkillBaseManager>.instance.Find(Convert.ToInt32(skillList[0]), Math.Min(maxSkillNum, skillNum + 1), -1, -1);

        // Gold is checked only while fewer than three are owned.
        if (skillNum < 3 && SingletonManager<UserMgr>.instance.Gold < buyBase.GoldCoin)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
            return;
        }

        // The diamond check applies to every purchase and opens the diamond shop when short.
        if (SingletonManager<UserMgr>.instance.Diamond < buyBase.Diamond)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow, null, true);
            return;
        }

        // No redraw here; the panels update when the resulting data event arrives.
        SingletonManager<SkillMgr>.instance.BuySkill(m_selectRole);
    }

    void OnSelect(GameObject go, PointerEventData data)
    {
        // Clicking the skill already checked does nothing.
        if (go.transform.Find("Check").gameObject.activeSelf)
        {
            return;
        }

        if(null != m_selectTween)
        {
            m_selectTween.Pause();
        }

        // Pausing a shake can leave a panel mid-scale, so both are reset to normal size first.
        Find("Panel/Skills/1").transform.localScale = Vector3.one;
        Find("Panel/Skills/2").transform.localScale = Vector3.one;
        m_selectTween = go.transform.DOShakeScale(1.0f, 0.2f, 10, 90, true);

        Main.AudioManager.Play(SoundID.SelectSkillTipSound, false, null);

        // Panel names "1" and "2" map to skill entries 0 and 1.
        int idx = Convert.ToInt32(go.name) - 1;
        Util.Log("idx" + idx);
        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(m_selectRole, -1, -1, -1);
        string[] skillList = roleBase.SpecialSkill.Split('|');
        int skillid = Convert.ToInt32(skillList[idx]);

        // A locked skill cannot be selected; the shake and select sound have already played by
        // this point.
        if (SingletonManager<SkillMgr>.instance.GetSkillLevel(skillid) == -1)
        {
            Main.AudioManager.Play(SoundID.LockedSound, false, null);
            SingletonWindow<FloatTipWindow>.instance.Show("请先购买技能");
            return;
        }

        int otherSkill = -1;
        // The other skill is the neighbouring entry: index 0 pairs with entry 1 and index 1 with
        // entry 0.
        if (idx == 0)
        {
            otherSkill = Convert.ToInt32(skillList[idx + 1]);
        }
        else
        {
            otherSkill = Convert.ToInt32(skillList[idx - 1]);
        }

        if (null != m_selectTween)
        {
            m_selectTween.Pause();
        }
        // On a successful selection the shake started above is paused and restarted.
        m_selectTween = go.transform.DOShakeScale(1.0f, 0.2f, 10, 90, true);
        SingletonManager<SkillMgr>.instance.SelectSkill(skillid, otherSkill);
    }

    void OnClickUpgrade(GameObject go, PointerEventData data)
    {
        // During task 3 the first upgrade click hides the guide.
        if(m_guideObj.activeSelf && SingletonManager<MissionMgr>.instance.taskInfo.ID == 3)
        {
            m_guideObj.SetActive(false);
        }

        // The button sits two levels below its skill panel (panel "1" or "2" → Upgrade or Lock →
        // button), so the panel name gives the skill index.
        int skillIdx = Convert.ToInt32(go.transform.parent.parent.name) - 1;
        // "UpgradeByDiamond" and "PaidUnlockByDiamond" pay with diamonds; "Upgrade", "Unlock" and
        // "PaidUnlockByGold" pay with gold.
        bool costDiamond = go.name.Contains("Diamond");

        RoleBase roleBase = Singleton<RoleBaseManager>.instance.Find(m_selectRole, -1, -1, -1);
        string[] skillList = roleBase.SpecialSkill.Split('|');
        int skillId = Convert.ToInt32(skillList[skillIdx]);

        int skillLevel = SingletonManager<SkillMgr>.instance.GetSkillLevel(skillId);
        // The next row prices the step from the current level: unlocking a level -1 skill reads
        // row 0.
        SkillUpgradeBase nextupgradeBase = Singleton<SkillUpgradeBaseManager>.instance.Find(skillId, skillLevel + 1, -1, -1);
        // Locked and unlocked skills go through the same currency checks and the same UpgradeSkill
        // call; a diamond shortfall also opens the diamond shop.
        if (SingletonManager<SkillMgr>.instance.GetSkillLevel(skillId) == -1)
        {
            if (costDiamond)
            {
                if (SingletonManager<UserMgr>.instance.Diamond < nextupgradeBase.Diamond)
                {
                    Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                    Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow, null, true);
                    return;
                }
            }
            else
            {
                if (SingletonManager<UserMgr>.instance.Gold < nextupgradeBase.GoldCoin)
                {
                    Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                    return;
                }
            }

            // Second argument is 2 for a diamond payment and 1 for gold.
            SingletonManager<SkillMgr>.instance.UpgradeSkill(skillId, costDiamond ? 2 : 1);
        }
        else
        {
            if (costDiamond)
            {
                if (SingletonManager<UserMgr>.instance.Diamond < nextupgradeBase.Diamond)
                {
                    Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                    Singleton<WindowFactory>.instance.CreateWindow(WindowType.BuyDiamondWindow, null, true);
                    return;
                }
            }
            else
            {
                if (SingletonManager<UserMgr>.instance.Gold < nextupgradeBase.GoldCoin)
                {
                    Main.AudioManager.Play(SoundID.LackOfSth, false, null);
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                    return;
                }
            }

            SingletonManager<SkillMgr>.instance.UpgradeSkill(skillId, costDiamond ? 2 : 1);
        }

        // Reached only after a passed currency check; plays the panel's "Play" effect once on
        // track 0.
        go.transform.parent.parent.Find("SkillUP/Skeleton").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "Play", false);
    }
}
