/*
 * Stage-selection popup: OnShow takes a stage id from the first parameter and loads the item icons
 * asynchronously, and only when they arrive does FilpOver pick normal or elite mode and route
 * through OnNormal or OnElite into SetMode, GenData and Refresh. Refresh rebuilds the title, the
 * three condition texts, the elite marker and one toggle per item function type from the stage's
 * '|'-separated Prop list, reusing toggles by name. Ticking items keeps m_totalUsedGold in step
 * with m_itemsPrice, and the buy-all toggle clears single picks. Starting checks strength, gold
 * and skills before handing the picked items to BattleMgr, and the OnEnterBattle event enters the
 * battle with the same picks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 选关窗口
/// </summary>
public class SelectStoryWindow : SingletonWindow<SelectStoryWindow>
{
    public override string bundle
    {
        get
        {
            return "SelectStory";
        }
    }

    public override void OnInit()
    {
        SortingOrder = 10;
        m_totalUsedGold = 0;
        m_guideObj = Find("Guide");
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        Util.OutBounceEffect(m_gameObject.transform);
        // param[0] must exist and convert to int; m_normalID starts equal to it so Pre and Next
        // step from this stage.
        m_selectID = Convert.ToInt32(param[0]);
        m_normalID = m_selectID;
        m_itemParent = Find<Transform>("Panel/Items");
        m_itemUnit = Find("Panel/Items/Item");
        // The template stays hidden; Refresh clones it and activates each clone on its own.
        m_itemUnit.SetActive(false);
        m_accTime = 0;
        // Base position for the bobbing motion in OnUpdate, taken before any offset is applied.
        m_guidePos = m_guideObj.GetComponent<RectTransform>().anchoredPosition;
        // Sprites come back in the order of m_ItemIcons and objs[i] is paired with m_itemsType[i],
        // so both lists must stay aligned. If nothing loads, FilpOver never runs and the panel
        // stays unfilled.
        Main.ResManager.LoadImage("prop", m_ItemIcons, (objs) =>
        {
            if (objs.Length <= 0)
                return;
            //缓存当前物品图片
            m_itemsIconCache.Clear();
            for (int i = 0; i < objs.Length; i++)
            {
                // Clearing first matters because Dictionary.Add throws on a key that is already
                // present, which would happen on a second OnShow.
                m_itemsIconCache.Add(m_itemsType[i], objs[i] as Sprite);
            }
            FilpOver(m_selectID);
        });
        Find<Text>("Guide/Text").text = Util.GetContent("SelectStory_Guide");
        Find("Panel/BuyAll").SetActive(false);
        base.OnShow(param);
    }

    /// <summary>
    /// Returns true, keeping the guide visible, until any prop of the current stage has its toggle
    /// on. Toggles are found by the prop's FuncType as child name, and each Prop entry must parse
    /// as an int.
    /// </summary>
    private bool ToGuide()
    {
        string props = m_data.Prop;
        string[] items = props.Split('|');
        for (int i = 0; i < items.Length; i++)
        {
            PropBase prop = Singleton<PropBaseManager>.instance.Find(Convert.ToInt32(items[i]), -1, -1, -1);
            if (prop != null && m_itemParent.Find(prop.FuncType.ToString()))
            {
                var obj = m_itemParent.Find(prop.FuncType.ToString()).gameObject;
                if (obj.GetComponent<Toggle>().isOn)
                {
                    //引导结束
                    return false;
                }
            }
        }
        return true;
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
        Register(Find("Close"), true).onClick = OnClickClose;
        Register(Find("CloseBtn"), true).onClick = OnClickClose;
        Register(Find("Pre"), true).onClick = OnPre;
        Register(Find("Next"), true).onClick = OnNext;
        Register(Find("Panel/StartGame"), true).onClick = OnStartGame;
        Register(Find("Panel/Mode/Normal"), true).onClick = OnNormal;
        Register(Find("Panel/Mode/Elite"), true).onClick = OnElite;
        Register(Find("Panel/BuyAll"), true).onClick = OnBuyAll;
        RegistEvent(UIEventType.OnEnterBattle, OnEnterBattle);
        RegistEvent(UIEventType.OnUserPaid, OnUserPaid);
    }

    private enum Mode
    {
        Normal = 1,
        Elite
    }

    #region     数据定义
    /// <summary>
    /// Format strings indexed by condition slot: 0 clearing the stage, 1 a gold target, 2 a time
    /// limit; Refresh fills them from its target array or the time text.
    /// </summary>
    string[] conditionsTxt = new string[] { Util.GetContent("PassStage"), Util.GetContent("CollectGold"), Util.GetContent("PassInMinute") };
    private Transform m_itemParent;
    private GameObject m_itemUnit;
    /// <summary>
    /// Gold price per function type for the shown stage, rebuilt by Refresh; OnCheck and
    /// SetItemEnable look it up by parsing the toggle's name.
    /// </summary>
    private Dictionary<int, int> m_itemsPrice = new Dictionary<int, int>();
    private Dictionary<int, Sprite> m_itemsIconCache = new Dictionary<int, Sprite>();
    private int m_totalUsedGold;
    /// <summary>
    /// Parallel to m_ItemIcons: the icon at index i is cached under the type at index i.
    /// </summary>
    private List<int> m_itemsType = new List<int>() { 1, 2, 3, 4, 5 };
    private string[] m_ItemIcons = new string[] { "AtkUp", "HpAdd", "Shield", "Iron", "Bomb" };
    private int m_selectID;
    /// <summary>
    /// Id of the normal stage, kept while m_selectID may hold its elite counterpart, so OnNormal,
    /// OnPre and OnNext work from the normal stage.
    /// </summary>
    private int m_normalID;
    private Mode m_selectMode;
    private HurdleLevelBase m_data;
    private GameObject m_guideObj;
    private float m_accTime;
    private Vector2 m_guidePos;
    /// <summary>
    /// Sum of the Diamond cost of every listed prop, shown in the buy-all confirmation.
    /// </summary>
    private int m_buyAllDiamond;
    #endregion
    #region     逻辑代码

    private void GenData()
    {
        m_data = Singleton<HurdleLevelBaseManager>.instance.Find(m_selectID, -1, -1, -1);
    }

    /// <summary>
    /// Needs m_data set by GenData. Resets the gold total and all item toggles, so any earlier
    /// picks are dropped.
    /// </summary>
    private void Refresh()
    {
        Find("Panel/BuyAll").SetActive(SingletonManager<UserMgr>.instance.Paid);
        Find<Text>("Panel/Title/Text").text = m_data.Name;
        Find("Pre").SetActive(false);

        //检测下关开启
        int nextID = SingletonManager<StoryMgr>.instance.GetNextID(m_selectID);
        Find("Next").SetActive(SingletonManager<StoryMgr>.instance.IsStoryOpen(nextID));

        m_itemsPrice.Clear();
        m_totalUsedGold = 0;
        // Slot 0 is a placeholder because the clear condition has no number; slot 2 is not read,
        // since the time branch below builds its own text.
        int[] target = new int[] { 0, m_data.StandardGoldCoin, m_data.StandardTime / 60 };
        var passState = SingletonManager<StoryMgr>.instance.GetStoryPassedConditions(m_selectID);
        for (int i = 0; i < 3; i++)
        {
            if (i == 2)
            {
                int minute = m_data.StandardTime / 60;
                int sec = m_data.StandardTime % 60;
                // For example, StandardTime 90 gives 1 and 30, so "1分30秒"; 120 gives "2分钟".
                string str = minute + "分" + (sec == 0 ? "钟" : sec + "秒");
                Find<Text>("Panel/Conditions/Task" + (i + 1) + "/Text").text = string.Format(conditionsTxt[i], str);
            }
            else
                Find<Text>("Panel/Conditions/Task" + (i + 1) + "/Text").text = string.Format(conditionsTxt[i], target[i]);
            // Passed marks appear only when StoryMgr returns exactly three flags; any other count
            // hides all three.
            Find("Panel/Conditions/Task" + (i + 1) + "/Passed").SetActive(passState.Count == 3 && passState[i]);
        }

        Find("Panel/Mode/Elite/Point").SetActive(false);
        // The elite marker shows only on an ordinary stage other than stage 0 whose elite
        // counterpart is already open.
        if (m_data.Type == (int)ROD_PASS_TYPE.ROD_PASS_TYPE_ORDINARY && m_selectID != 0)
        {
            int eliteID = SingletonManager<StoryMgr>.instance.GetEliteID(m_selectID);
            if (SingletonManager<StoryMgr>.instance.IsStoryOpen(eliteID))
            {
                Find("Panel/Mode/Elite/Point").SetActive(true);
            }
        }

        //加载道具信息
        string props = m_data.Prop;
        string[] items = props.Split('|');
        m_buyAllDiamond = 0;
        //先隐藏上一关的道具，本关没有的类型不再显示
        for (int i = 0; i < m_itemParent.childCount; i++)
        {
            m_itemParent.GetChild(i).GetComponent<Toggle>().isOn = false;
            m_itemParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < items.Length; i++)
        {
            int id = Convert.ToInt32(items[i]);
            // An id of 0 in the Prop list marks an empty slot and yields no item.
            if (id == 0)
                continue;
            PropBase data = Singleton<PropBaseManager>.instance.Find(id, -1, -1, -1);
            int price = data.GoldCoin;
            m_buyAllDiamond += data.Diamond;
            GameObject obj;
            //如果切换Bosss关，则不需要重新生成实例
            if (m_itemParent.Find(data.FuncType.ToString()))
            {
                obj = m_itemParent.Find(data.FuncType.ToString()).gameObject;
            }
            else
            {
                // A new clone is named after its FuncType; GetUsedItem, OnCheck and SetItemEnable
                // parse that name back to an int.
                obj = GameObject.Instantiate(m_itemUnit);
                obj.name = data.FuncType.ToString();
                obj.transform.SetParent(m_itemParent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector2.zero;
                obj.SetActive(true);
                // Handlers are attached only when a toggle is created; reused toggles keep theirs.
                Register(obj, true).onClick = OnCheck;
                Register(obj, true).OnDown = OnItemDown;
                Sprite sp;
                // If the icon for this type was not cached, the template's icon is left as it is.
                m_itemsIconCache.TryGetValue(data.FuncType, out sp);
                if (sp != null)
                {
                    obj.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                }
                obj.transform.Find("Name").GetComponent<Text>().text = data.Name;
            }
            obj.GetComponent<Toggle>().isOn = false;
            // Add throws if two props in one stage share a FuncType.
            m_itemsPrice.Add(data.FuncType, price);
            // A price of 0 hides the item, so it cannot be ticked and GetUsedItem skips it because
            // it is inactive.
            if (price == 0)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", price);
            }
            string desc = data.Desc;
            // Timed effects format their description with FuncTime, HpAdd with FuncValue; other
            // types show Desc unformatted.
            if (data.FuncType == (int)FloatItem.FloatItemType.AtkUp || data.FuncType == (int)FloatItem.FloatItemType.Iron || data.FuncType == (int)FloatItem.FloatItemType.Shield)
            {
                desc = string.Format(data.Desc, data.FuncTime);
            }
            else if (data.FuncType == (int)FloatItem.FloatItemType.HpAdd)
            {
                desc = string.Format(data.Desc, data.FuncValue);
            }
            obj.transform.Find("Desc").GetComponent<Text>().text = desc;
        }

        //体力值
        Find<Text>("Panel/StartGame/Num").text = m_data.Energy.ToString();

        //开启或初始化引导
        m_guideObj.SetActive(ToGuide());
    }

    private void SetMode()
    {
        // Reloads m_data for the current m_selectID, then disables the button of the active mode
        // and greys the other's text at half brightness (0.5, 0.5, 0.5).
        GenData();
        Find<Button>("Panel/Mode/Normal").interactable = !(m_selectMode == Mode.Normal);
        Find<Button>("Panel/Mode/Elite").interactable = !(m_selectMode == Mode.Elite);
        Find<Text>("Panel/Mode/Normal/Text").color = m_selectMode == Mode.Normal ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        Find<Text>("Panel/Mode/Elite/Text").color = m_selectMode == Mode.Elite ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        Refresh();
    }

    /// <summary>
    /// Gathers prop ids for every active item toggle that is on, or for all active ones when
    /// buy-all is on.
    /// </summary>
    private List<int> GetUsedItem()
    {
        bool allEnabled = Find<Toggle>("Panel/BuyAll").isOn;
        List<int> useIDs = new List<int>();
        string[] items = m_data.Prop.Split('|');
        for (int i = 0; i < m_itemParent.childCount; i++)
        {
            var obj = m_itemParent.GetChild(i).gameObject;
            if (obj.activeSelf)
            {
                if (obj.GetComponent<Toggle>().isOn || allEnabled)
                {
                    // Maps the function type back to a position in Prop, e.g. child "3" reads
                    // items[2], so the list is expected to hold type n at index n-1. Entries past
                    // the end are skipped.
                    int k = Convert.ToInt32(obj.name) - 1;
                    if (k < items.Length)
                    {
                        useIDs.Add(Convert.ToInt32(items[k]));
                    }
                }
            }
        }
        return useIDs;
    }

    public override void OnUpdate()
    {
        if (m_guideObj.activeSelf)
        {
            m_accTime += Time.deltaTime;
            // Bobs the guide up to 5 units above and below its base position; sin(t·π) completes
            // one cycle every 2 seconds.
            float offset = Mathf.Sin(m_accTime * Mathf.PI) * 5;
            m_guideObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_guidePos.x, m_guidePos.y + offset);
        }
        base.OnUpdate();
    }

    private void SetItemEnable(bool enable)
    {
        for (int i = 0; i < m_itemParent.childCount; i++)
        {
            var child = m_itemParent.GetChild(i);
            if (child != null)
            {
                // With buy-all on, single picks are unticked and their price removed, so
                // m_totalUsedGold no longer counts them.
                if (child.GetComponent<Toggle>().isOn && Find<Toggle>("Panel/BuyAll").isOn)
                {
                    child.GetComponent<Toggle>().isOn = false;
                    m_totalUsedGold -= m_itemsPrice[Convert.ToInt32(child.name)];
                }
                child.GetComponent<Toggle>().interactable = enable;
            }
        }
    }

    #endregion
    #region     界面事件
    private void OnBuyAll(GameObject go, PointerEventData data)
    {
        // Runs after the toggle has already flipped, so isOn is the new state.
        Util.Log("bool:" + Find<Toggle>("Panel/BuyAll").isOn);
        if (Find<Toggle>("Panel/BuyAll").isOn)
        {
            // Asks for confirmation with the total diamond cost. Confirming locks the item
            // toggles; cancelling unlocks them and unticks buy-all again.
            Util.ShowConfirmAndCancleWindow(string.Format(Util.GetContent("SelectStory_Tip"), m_buyAllDiamond), () =>
                {
                    SetItemEnable(false);
                },()=>
                {
                    SetItemEnable(true);
                    Find<Toggle>("Panel/BuyAll").isOn = false;
                });
        }
        else
        {
            // Turning buy-all off only unlocks the items; nothing is ticked again.
            SetItemEnable(true);
        }
    }
    //精英
    private void OnElite(GameObject go, PointerEventData data)
    {
        //如果为第一张地图
        if (m_selectID == 0)
        {
            // Stage 0 has no elite mode.
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("SelectStory_Tip3"));
            return;
        }
        // The elite counterpart must already be open.
        if (!SingletonManager<StoryMgr>.instance.IsStoryOpen(SingletonManager<StoryMgr>.instance.GetEliteID(m_selectID)))
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("SelectStory_Tip1"));
            return;
        }
        m_selectMode = Mode.Elite;
        // Only m_selectID moves to the elite id; m_normalID is kept so OnNormal can return.
        m_selectID = SingletonManager<StoryMgr>.instance.GetEliteID(m_selectID);
        SetMode();
    }
    //普通
    private void OnNormal(GameObject go, PointerEventData data)
    {
        m_selectMode = Mode.Normal;
        // Returns to the stored normal stage, even if m_selectID currently holds the elite id.
        m_selectID = m_normalID;
        SetMode();
    }
    //关闭
    private void OnClickClose(GameObject go, PointerEventData data)
    {
        Close();
    }

    //翻转
    private void FilpOver(int id)
    {
        // Resets both ids to the given stage, dropping any elite selection.
        m_selectID = id;
        m_normalID = m_selectID;
        // Starts from elite and falls back to normal when there are no pass flags or any flag is
        // false, e.g. [true, true, false] gives normal.
        m_selectMode = Mode.Elite;
        var passState = SingletonManager<StoryMgr>.instance.GetStoryPassedConditions(m_selectID);
        //如果全完成，则直接精英关卡
        if (passState.Count == 0)
        {
            m_selectMode = Mode.Normal;
        }
        else
        {
            for (int i = 0; i < passState.Count; i++)
            {
                if (passState[i] == false)
                {
                    m_selectMode = Mode.Normal;
                    break;
                }
            }
        }
        // Stage 0 always opens in normal mode, since OnElite would refuse it.
        if (m_selectMode == Mode.Normal || id == 0)
        {
            OnNormal(null, null);
        }
        else
        {
            OnElite(null, null);
        }
    }

    //上一关
    private void OnPre(GameObject go, PointerEventData data)
    {
        // Navigation steps from the normal id; -1 means there is no neighbour, and the view is
        // left unchanged.
        int id = SingletonManager<StoryMgr>.instance.GetPreID(m_normalID);
        if (id != -1)
            FilpOver(id);
    }
    //下一关
    private void OnNext(GameObject go, PointerEventData data)
    {
        int id = SingletonManager<StoryMgr>.instance.GetNextID(m_normalID);
        if (id != -1)
            FilpOver(id);
    }
    //选择物品
    private void OnCheck(GameObject go, PointerEventData data)
    {
        // By the time of the click the Toggle has already flipped, so isOn tells whether to add or
        // subtract this type's price.
        bool enabled = go.GetComponent<Toggle>().isOn;
        int type = Convert.ToInt32(go.name);
        if (enabled)
        {
            m_totalUsedGold += m_itemsPrice[type];
        }
        else
        {
            m_totalUsedGold -= m_itemsPrice[type];
        }
        // Re-checks the guide so it hides as soon as any listed item is ticked.
        m_guideObj.SetActive(ToGuide());
        Util.Log(type + " " + enabled + "  money:" + m_totalUsedGold);
    }
    //长按
    private void OnItemDown(GameObject go, PointerEventData data)
    {
        string str = go.transform.Find("Desc").GetComponent<Text>().text;
        Util.Log("Name:" + go.GetComponent<RectTransform>().anchoredPosition);
        // Shows the description as a long-press tip offset by (-250, 150) from the item's anchored
        // position.
        Singleton<Util>.instance.ShowLongPressTip(str, go.GetComponent<RectTransform>().anchoredPosition + new Vector2(-250, 150));
    }

    /// <summary>
    /// Looks up the stage by id and blocks only when it is not open and its Type equals 1, the
    /// value of Mode.Normal.
    /// </summary>
    private void StartGame(int id)
    {
        //检测是否已经开启这一关
        var data = Singleton<HurdleLevelBaseManager>.instance.Find(id, -1, -1, -1);
        //只检测普通关是否开启
        if (!SingletonManager<StoryMgr>.instance.IsStoryOpen(id)&&data.Type == (int)Mode.Normal)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("SelectStory_Tip1"));
            return;
        }
        //设置当前购买类型(1.选择道具,2.全购)
        int buyType = 1;
        if (Find<Toggle>("Panel/BuyAll").isOn)
        {
            buyType = 2;
        }
        // The battle starts with m_selectID, which equals id at both call sites.
        SingletonManager<BattleMgr>.instance.GameStart(m_selectID, GetUsedItem(), buyType);
    }

    //开始游戏
    private void OnStartGame(GameObject go, PointerEventData data)
    {
        Util.Log("SelectID:" + m_selectID + " boss:" + m_data.BossID + " RoleID:" + SingletonManager<UserMgr>.instance.SelectRole);
        // The stage's energy cost must not exceed the player's strength.
        if (m_data.Energy > SingletonManager<UserMgr>.instance.Strength)
        {
            Main.AudioManager.Play(SoundID.LackOfSth);
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughStrength"));
            return;
        }
        // m_totalUsedGold counts only individually ticked items, not the buy-all diamond cost.
        if (m_totalUsedGold > SingletonManager<UserMgr>.instance.Gold)
        {
            Main.AudioManager.Play(SoundID.LackOfSth);
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
            return;
        }
        //检测是否具有技能槽
        if (SingletonManager<SkillMgr>.instance.GetSkillNum(SingletonManager<UserMgr>.instance.SelectRole) == 0)
        {
            // With no skill slots for the selected role, confirming closes this window and opens
            // the skill window with the stage id; cancelling starts anyway.
            Util.ShowConfirmAndCancleWindow(Util.GetContent("SelectStory_Tip2"), () =>
            {
                Close();
                Singleton<WindowFactory>.instance.CreateWindow(WindowType.SkillWindow, null, true, m_selectID);
            },()=>
            {
                StartGame(m_selectID);
            });
        }
        else
        {
            StartGame(m_selectID);
        }
    }
    #endregion
    #region     消息回调
    private void OnEnterBattle(params object[] param)
    {
        // Recomputes the picked items from the toggles as they are when the event arrives.
        Singleton<SceneManager>.instance.EnterBattle(m_selectID, GetUsedItem(), BattleModel.Dungeon);
    }

    private void OnUserPaid(params object[] param)
    {
        // Refreshes so the buy-all toggle follows the paid flag; this also resets item picks and
        // the gold total.
        Refresh();
    }
    #endregion
}
