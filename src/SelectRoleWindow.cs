/*
 * Shows a scrollable list of main roles built from a hidden template row, and lets the player
 * select an unlocked role or open a confirm panel to inspect and buy a locked one. RefreshList
 * reuses or clones one row per role id, naming each row by that id. RefreshRoleItem then toggles
 * the row's widgets and requests the role's Spine prefab asynchronously, recording prefab name to
 * role id so BindSkeleton can find the row when the load finishes. m_selected is the shared state:
 * OnRole and OnDetail set it, while OnBuy, the skill tooltips and the registered OnBoughtRole and
 * OnSelectedRole handlers read it. The guide arrow's placement and motion depend on whether the
 * current mission task id is 1.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectRoleWindow : SingletonWindow<SelectRoleWindow>
{
    public SelectRoleWindow()
    {

    }

    public override string bundle
    {
        get { return "SelectRole"; }
    }

    /// <summary>
    /// Role ids taken from RoleMgr.MainRoleList, reassigned on every RefreshList.
    /// </summary>
    private List<int> m_mainRoles;

    /// <summary>
    /// Template row, hidden in OnInit and cloned once per role id.
    /// </summary>
    private GameObject m_roleOrign;

    private RectTransform m_roleParent;

    /// <summary>
    /// Role id the window is currently acting on; 0 means nothing is pending, which OnSelectedRole
    /// checks before committing.
    /// </summary>
    private int m_selected;

    /// <summary>
    /// Lowercase prefab name to role id, so load callbacks, which receive only the loaded object,
    /// can locate the owning row; cleared at the start of each RefreshList.
    /// </summary>
    private Dictionary<string, int> m_prefabToRoleID;

    /// <summary>
    /// Skill sprites by skill id, filled by SetSkillIcon's load callback and kept across confirm
    /// panel openings.
    /// </summary>
    private Dictionary<int, Sprite> m_iconCache = new Dictionary<int, Sprite>();

    private GameObject m_confirmPanel;
    private VideoPlayerHelper m_videoPlayer;

    private GameObject m_guideObj;
    public override void OnInit()
    {
        m_prefabToRoleID = new Dictionary<string, int>();
        m_roleParent = Find<RectTransform>("Panel/RoleList/Viewport/Content");
        m_roleOrign = Find("Panel/RoleList/Viewport/Content/Role");
        m_roleOrign.SetActive(false);

        m_confirmPanel = Find("ConfirmPanel");
        m_videoPlayer = Find<VideoPlayerHelper>("ConfirmPanel/Video");
        m_confirmPanel.SetActive(false);

        m_guideObj = Find("Guide");
        // For task 1 the guide gets a fixed spot and the detail text; for other tasks OnUpdate
        // repositions it every frame next to the list.
        if (SingletonManager<MissionMgr>.instance.taskInfo.ID == 1)
        {
            Find<RectTransform>("Guide").anchoredPosition = new Vector2(-250, -116);
            Find<Text>("Guide/Text").text = Util.GetContent("RoleDetail_Guide");
        }
        else
        {
            Find<Text>("Guide/Text").text = Util.GetContent("SelectRole_Guide");
        }
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);

        SingletonManager<UserMgr>.instance.SeeTaskItem(7);
       // Hides the main window's info and buttons while this window is open; OnClose passes false
       // to restore them.
       SingletonWindow <MainWindow>.instance.HideInfoAndBtn(true);
        RefreshList();
    }

    public override void OnClose()
    {
        SingletonWindow<MainWindow>.instance.HideInfoAndBtn(false);
        base.OnClose();
    }

    public override void RegistEvents()
    {
        Register(Find("Close"), true).onClick = OnClickClose;
        RegistEvent(UIEventType.OnSelectedRole, OnSelectedRole);
        RegistEvent(UIEventType.OnBoughtRole, OnBoughtRole);

        Register(Find("ConfirmPanel/Btns/cancleBtn"), true).onClick = OnCloseConfirm;
        Register(Find("ConfirmPanel/Btns/buyByGoldBtn"), true).onClick = OnBuy;
        // Both buy buttons share OnBuy, which tells them apart by whether the button name contains
        // "Gold".
        Register(Find("ConfirmPanel/Btns/buyByDiamondBtn"), true).onClick = OnBuy;

        // Bound to press rather than click so the skill tip appears as soon as the icon is
        // pressed.
        Register(Find("ConfirmPanel/Skills/Icon1"), true).OnDown = OnDownSkill1;
        Register(Find("ConfirmPanel/Skills/Icon2"), true).OnDown = OnDownSkill2;

        base.RegistEvents();
    }

    /// <summary>
    /// Seconds accumulated only while the guide is visible; it is never reset and drives the sine
    /// bob below.
    /// </summary>
    float m_accTime = 0.0f;
    public override void OnUpdate()
    {
        if (m_guideObj.activeSelf)
        {
            var rect = m_guideObj.GetComponent<RectTransform>();
            m_accTime += Time.deltaTime;
            if (SingletonManager<MissionMgr>.instance.taskInfo.ID == 1)
            {
                // Sin(t·π) repeats every 2 seconds; here up to 1 unit is added to the current y
                // each frame, so the arrow's motion comes from summing these per-frame steps.
                float offset = Mathf.Sin(m_accTime * Mathf.PI) * 1.0f;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + offset);
            }
            else
            {
                // Follows the list's scroll x plus 125 and resets y to 185, then adds up to ±5; at
                // 0.5 s the sine is 1, so y becomes 190.
                rect.anchoredPosition = new Vector2(m_roleParent.anchoredPosition.x + 125, 185);
                float fOffset = Mathf.Sin(m_accTime * Mathf.PI) * 5.0f;
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + fOffset);
            }
        }
        base.OnUpdate();
    }

    private void OnBoughtRole(object[] param)
    {
        // Appends the bought id to the comma-separated owned list, e.g. buying 5 turns "1,2" into
        // "1,2,5".
        SingletonManager<UserMgr>.instance.HaveRole += "," + m_selected;
        m_confirmPanel.SetActive(false);

        SingletonManager<RoleMgr>.instance.FindCheapest();

        RefreshList();
    }

    private void OnSelectedRole(object[] param)
    {
        //连点时后到的回复：角色已在前一个回复中选定
        if (m_selected == 0)
            return;
        // Commits the pending role; the checks below set a transform role id only for the three
        // listed ids, and other roles leave the current transform id unchanged.
        SingletonManager<UserMgr>.instance.SelectRole = m_selected;

        if (m_selected == 10001)
        {
            //珊瑚变身，换一个变身的effect
            SingletonManager<UserMgr>.instance.SetCurTransformRoleId(19001);
        }
        else if (m_selected == 10003)
        {
            //海星变身，换一个变身的effect
            SingletonManager<UserMgr>.instance.SetCurTransformRoleId(19004);
        }
        else if (m_selected == 10004)
        {
            //泡泡鱼变身，换一个变身的effect
            SingletonManager<UserMgr>.instance.SetCurTransformRoleId(19003);
        }

        m_confirmPanel.SetActive(false);
        // Resetting to 0 makes a duplicate reply hit the early return above.
        m_selected = 0;
        RefreshList();

        // Head and skill icons are refreshed after SelectRole has been updated so they read the
        // new role.
        SingletonWindow<MainWindow>.instance.SetHeadIcon();
        SingletonWindow<MainWindow>.instance.SetSkillIcon();        
    }

    /// <summary>
    /// Locked roles show Button and Buy, unlocked roles show Detail, and Check marks the committed
    /// role. The Point markers light when gold or diamonds cover the price, and the diamond price
    /// is hidden unless Paid is set.
    /// </summary>
    private void RefreshRoleItem(GameObject go, RoleBase data)
    {
        var t = go.transform;

        t.Find("Panel/Name/Text").gameObject.GetComponent<Text>().text = data.Name;
        t.Find("Panel/Button").gameObject.SetActive(!SingletonManager<UserMgr>.instance.IsRoleUnlock(data.RoleID));
        t.Find("Panel/Buy").gameObject.SetActive(!SingletonManager<UserMgr>.instance.IsRoleUnlock(data.RoleID));
        t.Find("Panel/Detail").gameObject.SetActive(SingletonManager<UserMgr>.instance.IsRoleUnlock(data.RoleID));
        t.Find("Panel/Check").gameObject.SetActive(data.RoleID == SingletonManager<UserMgr>.instance.SelectRole);
        t.Find("Panel/Buy/Price/Gold/Text").gameObject.GetComponent<Text>().text = data.GoldCoinPrice.ToString();
        t.Find("Panel/Buy/Price/Diamond/Text").gameObject.GetComponent<Text>().text = data.DiamondPrice.ToString();
        //玩家金币是否满足购买条件
        t.Find("Panel/Buy/Point").gameObject.SetActive(SingletonManager<UserMgr>.instance.Gold >= data.GoldCoinPrice);
        //玩家钻石是否满足购买条件
        t.Find("Panel/Buy/Point1").gameObject.SetActive(SingletonManager<UserMgr>.instance.Diamond >= data.DiamondPrice);
        t.Find("Panel/Buy/Price/Diamond").gameObject.SetActive(SingletonManager<UserMgr>.instance.Paid);

        // Roles with an empty prefab name get no skeleton. A child already named after the
        // lowercased prefab means an earlier refresh bound it, so the method returns before
        // re-adding the map entry or loading again.
        if (!string.Empty.Equals(data.PrefabName))
        {
            string lowerName = data.PrefabName.ToLower();
            string childName = lowerName;
            if (t.Find("Panel/" + childName))
                return;

            // The entry must exist before the load callback runs, because BindSkeleton indexes the
            // map by the clone's name.
            m_prefabToRoleID.Add(lowerName, data.RoleID);
            Main.ResManager.LoadPrefab(lowerName, childName, BindSkeleton);
        }
    }

    public void BindSkeleton(UnityEngine.Object[] objs)
    {
        // The result is dropped if the load failed or the window is gone or hidden.
        if (objs[0] == null)
            return;
        if (SingletonWindow<SelectRoleWindow>.instance == null)
            return;
        if (!SingletonWindow<SelectRoleWindow>.instance.IsShow)
            return;

        GameObject go = UnityEngine.Object.Instantiate(objs[0]) as GameObject;
        // Instantiate appends "(Clone)"; stripping it and lowercasing makes the name match both
        // the map key and the child lookup in RefreshRoleItem.
        go.name = go.name.Replace("(Clone)", string.Empty).ToLower();
        int roleID = m_prefabToRoleID[go.name];
        var t = go.transform;
        // The row is found by its role-id name under the list content, and the skeleton goes under
        // its Panel.
        t.SetParent(m_roleParent.Find(roleID.ToString() + "/Panel"));
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        var skeleton = go.transform.Find("Skeleton");
        skeleton.localScale = new Vector3(200, 200, 1);
        var anim = skeleton.GetComponent<SkeletonAnimation>();
        anim.state.SetAnimation(1, "Idle", true);
        var renderer = skeleton.GetComponent<MeshRenderer>();
        // One above the window's sorting order so the skeleton mesh draws over the row's UI.
        renderer.sortingOrder = SortingOrder + 1;
    }

    /// <summary>
    /// Same binding as BindSkeleton, but the skeleton is parented under ConfirmPanel/Role and
    /// sorted two above the panel's own canvas.
    /// </summary>
    public void BindSkeleton2ConfirmPanel(UnityEngine.Object[] objs)
    {
        if (objs[0] == null)
            return;
        if (SingletonWindow<SelectRoleWindow>.instance == null)
            return;
        if (!SingletonWindow<SelectRoleWindow>.instance.IsShow)
            return;

        GameObject go = UnityEngine.Object.Instantiate(objs[0]) as GameObject;
        go.name = go.name.Replace("(Clone)", string.Empty).ToLower();
        int roleID = m_prefabToRoleID[go.name];
        var t = go.transform;
        t.SetParent(m_confirmPanel.transform.Find("Role"));
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        var skeleton = go.transform.Find("Skeleton");
        skeleton.localScale = new Vector3(200, 200, 1);
        var anim = skeleton.GetComponent<SkeletonAnimation>();
        anim.state.SetAnimation(1, "Idle", true);
        var renderer = skeleton.GetComponent<MeshRenderer>();
        renderer.sortingOrder = m_confirmPanel.GetComponent<Canvas>().sortingOrder + 2;
    }

    private void RefreshConfirmPanel()
    {
        SingletonManager<UserMgr>.instance.SeeTaskItem(1);
        //是否显示两种购买方式的购买按钮
        m_confirmPanel.transform.Find("Btns/buyByGoldBtn").gameObject.SetActive(!SingletonManager<UserMgr>.instance.IsRoleUnlock(m_selected));
        m_confirmPanel.transform.Find("Btns/buyByDiamondBtn").gameObject.SetActive(!SingletonManager<UserMgr>.instance.IsRoleUnlock(m_selected) && SingletonManager<UserMgr>.instance.Paid);

        var t = m_confirmPanel.transform;
        var data = Singleton<RoleBaseManager>.instance.Find(m_selected);
        t.Find("Btns/buyByGoldBtn/Gold").gameObject.GetComponent<Text>().text = data.GoldCoinPrice.ToString();
        t.Find("Btns/buyByDiamondBtn/Diamond").gameObject.GetComponent<Text>().text = data.DiamondPrice.ToString();
        t.Find("Title/Text").GetComponent<Text>().text = data.Name;

        var roleBaseData = Singleton<RoleBaseManager>.instance.Find(m_selected);

        // SpecialSkill is a '|'-separated list of skill ids. Entry i fills Icon(i+1) and
        // Name(i+1), so "3|7" fills slots 1 and 2.
        var skills = roleBaseData.SpecialSkill.Split('|');
        for (int index = 0; index < skills.Length; index++)
        {
            int id = Convert.ToInt32(skills[index]);
            int curLevel = SingletonManager<SkillMgr>.instance.GetSkillLevel(id);
            // A negative level is clamped to 0 so the upgrade lookup still uses a valid level.
            SkillUpgradeBase skillUpData = Singleton<SkillUpgradeBaseManager>.instance.Find(id, Math.Max(0, curLevel));

            Sprite sp;
            // On a cache hit the sprite is assigned directly; on a miss SetSkillIcon loads it and
            // fills both the cache and the image from its callback.
            m_iconCache.TryGetValue(id, out sp);
            if (null == sp)
            {
                SetSkillIcon(id, index + 1);
            }
            else
            {
                t.Find("Skills/Icon" + (index + 1)).GetComponent<Image>().sprite = sp;
            }
            t.Find("Skills/Name" + (index + 1)).GetComponent<Text>().text = skillUpData.Name;
        }

        // The preview video is looked up by the same lowercased prefab name used for the skeleton.
        m_videoPlayer.Play(data.PrefabName.ToLower(), true);
        //属性面板
        List<float> attrs = new List<float>();
        var attrBaseData = Singleton<RoleAttrBaseManager>.instance.Find(m_selected);
        // Raw attribute values are divided by 100 for the sliders, e.g. Hurt 75 gives 0.75.
        attrs.Add(attrBaseData.AttackRange / 100.0f);
        attrs.Add(attrBaseData.Hurt / 100.0f);
        attrs.Add(attrBaseData.AttackSpeed / 100.0f);
        attrs.Add(attrBaseData.HP / 100.0f);
        // The four sliders under Attribute/1 to Attribute/4 take range, hurt, attack speed and HP
        // in that order.
        for (int index = 0; index < 4; index++)
        {
            t.Find("Attribute/" + (index + 1) + "/Slider").GetComponent<Slider>().value = attrs[index];
        }
    }

    private void SetSkillIcon(int id, int idx)
    {

        // The int id is cast to the SkillID enum to key the icon-name table.
        string name = SingletonManager<SkillMgr>.instance.IconName[(SkillID)id];
        Main.ResManager.LoadImage("skillicon", name, delegate(UnityEngine.Object[] objs)
        {
            if (null == objs[0])
            {
                return;
            }
            var s = objs[0] as Sprite;
            m_iconCache[id] = s;
            m_confirmPanel.transform.Find("Skills/Icon" + idx).GetComponent<Image>().sprite = s;
        });
    }

    private void RefreshList()
    {  
        //显示或者隐藏新手引导文字
        m_guideObj.SetActive(SingletonManager<RoleMgr>.instance.HaveMainRoleCount <= 1);
        // Cleared so RefreshRoleItem re-adds entries only for rows whose skeleton still needs
        // loading.
        m_prefabToRoleID.Clear();
        m_mainRoles = SingletonManager<RoleMgr>.instance.MainRoleList;
        for (int index = 0; index < m_mainRoles.Count; index++)
        {
            var data = Singleton<RoleBaseManager>.instance.Find(m_mainRoles[index]);

            GameObject go;

            Transform t;
            // Existing rows are found by their id name. New rows are cloned from the template and
            // get their click handlers only once, so repeated refreshes do not register them
            // again.
            if (m_roleParent.Find(data.RoleID.ToString()))
            {
                t = m_roleParent.Find(data.RoleID.ToString());
                go = t.gameObject;
            }
            else
            {
                go = UnityEngine.Object.Instantiate(m_roleOrign);
                t = go.transform;
                go.name = data.RoleID.ToString();
                t.SetParent(m_roleParent);
                t.localScale = Vector3.one;
                t.localPosition = Vector3.zero;
                go.SetActive(true);
                Register(go, true).onClick = OnRole;
                Register(t.Find("Panel/Detail").gameObject, true).onClick = OnDetail;
                // Buy and Detail both open the confirm panel; OnDetail reads the role id from the
                // row two parents up.
                Register(t.Find("Panel/Buy").gameObject, true).onClick = OnDetail;
            }

            RefreshRoleItem(go, data);
        }
    }

    Tween m_selectTweener;

    public void OnRole(GameObject go, PointerEventData data)
    {
        // The previous value is kept so a click on a locked role can restore it.
        var oldSelect = m_selected;
        m_selected = Convert.ToInt32(go.name);

        //先判断角色是否被解锁
        if (!SingletonManager<UserMgr>.instance.IsRoleUnlock(m_selected))
        {
            SingletonWindow<FloatTipWindow>.instance.Show("请先解锁角色");
            Main.AudioManager.Play(SoundID.LockedSound);
            m_selected = oldSelect;
            return;
        }

        // The running shake is killed and every row's scale is reset, so an interrupted shake
        // cannot leave a row resized.
        if (m_selectTweener != null)
            m_selectTweener.Kill();

        for (int i = 0; i < m_roleParent.childCount; ++i)
        {
            m_roleParent.GetChild(i).localScale = Vector3.one;
        }

        // DOTween shake of scale: 1 second, strength 0.2, vibrato 10, randomness 90.
        m_selectTweener = go.transform.DOShakeScale(1, 0.2f, 10, 90);

        var roleSound = Singleton<RoleSoundBaseManager>.instance.Find(m_selected);
        if (roleSound != null && roleSound.Select != 0)
            Main.AudioManager.Play(roleSound.Select);

        // m_selected stays nonzero here, so a later OnSelectedRole can commit it.
        SingletonManager<RoleMgr>.instance.Select(m_selected);
    }

    public void OnBuy(GameObject go, PointerEventData data)
    {
        int m_buyType;
        var detail = Singleton<RoleBaseManager>.instance.Find(m_selected);
        // The currency comes from the button name; the matching balance must cover the price, or a
        // sound and tip are shown and no purchase is requested.
        if (go.name.Contains("Gold"))
        {
            m_buyType = (int)MoneyType.Gold;
            if (SingletonManager<UserMgr>.instance.Gold < detail.GoldCoinPrice)
            {
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
                return;
            }

        }
        else
        {
            m_buyType = (int)MoneyType.Diamond;
            if (SingletonManager<UserMgr>.instance.Diamond < detail.DiamondPrice)
            {
                Main.AudioManager.Play(SoundID.LackOfSth);
                SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                return;
            }
        }
        // On success OnBoughtRole appends m_selected to the owned list, so m_selected must still
        // hold this role then.
        SingletonManager<RoleMgr>.instance.Buy(m_selected, m_buyType);
    }

    public void OnCloseConfirm(GameObject go, PointerEventData data)
    {
        m_confirmPanel.SetActive(false);
        // Drops the panel's role by going back to the committed selection.
        m_selected = SingletonManager<UserMgr>.instance.SelectRole;
    }

    public void OnDetail(GameObject go, PointerEventData data)
    {
        // In task 1 the guide points at a detail button, so it is hidden once one is used.
        if (m_guideObj.activeSelf && SingletonManager<MissionMgr>.instance.taskInfo.ID == 1)
        {
            m_guideObj.SetActive(false);
        }
        Util.Log("ID:" + go.name);
        // go is the row's Panel/Detail or Panel/Buy, so its parent's parent is the row named by
        // role id.
        m_selected = Convert.ToInt32(go.transform.parent.parent.gameObject.name);
        m_confirmPanel.SetActive(true);
        RefreshConfirmPanel();
    }

    public void OnClickClose(GameObject go, PointerEventData data)
    {
        Close();
    }

    /// <summary>
    /// Repeats RefreshConfirmPanel's lookup for the first SpecialSkill entry and shows its Remark
    /// as a long-press tip near Icon1.
    /// </summary>
    void OnDownSkill1(GameObject go, PointerEventData data)
    {
        var roleBaseData = Singleton<RoleBaseManager>.instance.Find(m_selected);

        var skills = roleBaseData.SpecialSkill.Split('|');
        int id = Convert.ToInt32(skills[0]);
        int curLevel = SingletonManager<SkillMgr>.instance.GetSkillLevel(id);
        SkillUpgradeBase skillUpData = Singleton<SkillUpgradeBaseManager>.instance.Find(id, Math.Max(0, curLevel));

        Singleton<Util>.instance.ShowLongPressTip(skillUpData.Remark, new Vector2(-111, 114));
    }

    /// <summary>
    /// Same as OnDownSkill1 for the second SpecialSkill entry, with the tip placed lower, near
    /// Icon2.
    /// </summary>
    void OnDownSkill2(GameObject go, PointerEventData data)
    {
        var roleBaseData = Singleton<RoleBaseManager>.instance.Find(m_selected);

        var skills = roleBaseData.SpecialSkill.Split('|');
        int id = Convert.ToInt32(skills[1]);
        int curLevel = SingletonManager<SkillMgr>.instance.GetSkillLevel(id);
        SkillUpgradeBase skillUpData = Singleton<SkillUpgradeBaseManager>.instance.Find(id, Math.Max(0, curLevel));

        Singleton<Util>.instance.ShowLongPressTip(skillUpData.Remark, new Vector2(-111, -66));
    }
}
