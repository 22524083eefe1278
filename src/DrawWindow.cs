/*
 * Runs a petal-picking draw: the player pays gold or diamonds, the server's prize arrives as a UI
 * event, and the player pulls petals off a flower until all have fallen. Start, called by the
 * activity host, triggers the cost handler for the chosen currency, which sends RequestDraw only
 * while no draw is pending. OnDrawRespone stores the result text and tells the flower the outcome.
 * Pressing a petal marks it for OnUpdate to drag, and releasing drops it with a tween. CheckOver
 * ends the round when the drop count reaches PetalsNum, and Over resets state and re-registers the
 * new petals.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;

public class DrawWindow : SingletonWindow<DrawWindow>, IActivity
{
    /// <summary>
    /// None means nothing has been paid or requested yet; this state gates petal input and blocks a
    /// second request.
    /// </summary>
    enum CostType
    {
        None,
        Gold,
        Diamond,
    }

    CostType m_ctype;

    Flower m_flower;

    GameObject m_dragPetal;

    /// <summary>
    /// Counts petals whose fall tween has completed; Start resets it to zero.
    /// </summary>
    int m_dropNum;

    bool m_isGameing;

    string m_resultStr;

    /// <summary>
    /// Set when the response carried no prize; it picks the sound played at round end.
    /// </summary>
    bool m_noGain;

    public override string bundle
    {
        get
        {
            return "draw";
        }
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);

        Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow, null, true);
        m_ctype = CostType.None;
        m_flower = new Flower(Find("Flower/Face"), Find("Flower/Hand"), Find("Flower/Hand2"),Find("Flower/Petals"));
        m_isGameing = false;
        Find("Btns/Gold").SetActive(false);
        Find("Btns/Diamond").SetActive(false);

        // The costs shown here match the 500 and 10 thresholds checked in the click handlers.
        Find<Text>("Btns/Gold/Text").text = "500";
        Find<Text>("Btns/Diamond/Text").text = "10";
        // OnShow builds a fresh Flower, so handlers are hooked onto its petal objects.
        RegisterPetals();
    }

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
        Register(Find("Btns/Gold"), true).onClick = OnClickCostGoldBtn;
        Register(Find("Btns/Diamond"), true).onClick = OnClickCostDiamondBtn;
        RegistEvent(UIEventType.OnDrawRespone, OnDrawRespone);
    }

    public void RegisterPetals()
    {
        for (int i = 0; i < m_flower.PetalsNum; i++)
        {
            var petal = m_flower.GetPetals(i);
            Register(petal, true).OnUp = OnPetalUp;
            Register(petal, true).OnDown = OnPetalDown;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // The petal follows the pointer only while the left button is held; release is handled in
        // OnPetalUp.
        if (m_dragPetal != null && Input.GetMouseButton(0))
        {
            m_flower.DragPetal(m_dragPetal.name, Input.mousePosition);
        }
    }

    public void OnDrawRespone(object[] objs)
    {
        Find("Btns/Gold").SetActive(false);
        Find("Btns/Diamond").SetActive(false);
        m_resultStr = string.Empty;
        // An empty payload means no prize: the tip text is set, the flower gets a negative result,
        // and m_noGain selects the wrong-petal sound later.
        if (objs.Length == 0)
        {
            m_noGain = true;
            m_resultStr = Util.GetContent("Draw_Tip7");
            m_flower.SetResult(false);
            return;
        }
        
        m_noGain = false;
        Contract.Entity.PrizeEntity prize = objs[0] as Contract.Entity.PrizeEntity;
        int id = prize.Prize;
        RoleBase role = null;
        // Types 1 to 3 format the prize id into the tip text. Types 4 and 5 look up a role by id
        // and use its name, and type 5 also its diamond price. Any other type leaves the text
        // empty but still counts as a gain.
        switch (prize.Type)
        {
            case 1:
                m_resultStr = string.Format(Util.GetContent("Draw_Tip2"), id);
                break;
            case 2:
                m_resultStr = string.Format(Util.GetContent("Draw_Tip3"), id);
                break;
            case 3:
                m_resultStr = string.Format(Util.GetContent("Draw_Tip4"), id);
                break;
            case 4:
                role = Singleton<RoleBaseManager>.instance.Find(id);
                m_resultStr = string.Format(Util.GetContent("Draw_Tip5"), role.Name);
                break;
            case 5:
                role = Singleton<RoleBaseManager>.instance.Find(id);
                m_resultStr = string.Format(Util.GetContent("Draw_Tip6"), role.Name, role.DiamondPrice);
                break;
            default:
                break;
        }
        m_flower.SetResult(true);
    }

    public void OnClickCostGoldBtn(GameObject go, PointerEventData data)
    {
       // The balance is checked before the pending state, so low funds show the tip even while a
       // draw is pending.
       if(SingletonManager<UserMgr>.instance.Gold < 500)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughGold"));
            return;
        }
        // Only the first accepted click sends a request: RequestDraw(1) for gold and
        // RequestDraw(2) for diamonds.
        if (m_ctype == CostType.None)
        {
            m_ctype = CostType.Gold;
            SingletonManager<ActivityMgr>.instance.RequestDraw(1);
        }
    }

    public void OnClickCostDiamondBtn(GameObject go, PointerEventData data)
    {
        if (SingletonManager<UserMgr>.instance.Diamond < 10)
        {
            Main.AudioManager.Play(SoundID.LackOfSth, false, null);
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
            return;
        }
        
        if (m_ctype == CostType.None)
        {
            m_ctype = CostType.Diamond;
            SingletonManager<ActivityMgr>.instance.RequestDraw(2);
        }
    }

    void OnPetalUp(GameObject go, PointerEventData data)
    {
        if (!m_isGameing)
        {
            return;
        }
        if (m_ctype == CostType.None)
        {
            SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("Draw_Tip1"));
            return;
        }
        // Petal object names must be integer indices, or Convert.ToInt32 throws.
        int idx = Convert.ToInt32(go.name);
        if (m_flower.IsDroping(idx))
        {
            return;
        }
        Main.AudioManager.Play(SoundID.DrawPetal, false, null);
        GameObject target = go;
        // Turning off the raycast stops further pointer events on the falling petal, and the
        // raised canvas order keeps it above the window.
        target.GetComponent<Image>().raycastTarget = false;
        target.GetComponent<Canvas>().sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + 4;
        // Clearing the drag target stops OnUpdate from moving the petal while it falls.
        m_dragPetal = null;
        m_flower.DropPetal(idx);
        // The petal falls linearly to y -800 over 1.5 seconds, and it is counted only when the
        // tween completes.
        target.GetComponent<RectTransform>().DOAnchorPosY(-800.0f, 1.5f).SetEase(Ease.Linear).onComplete = () =>
        {
            m_dropNum++;
            CheckOver();
        };
    }

    void OnPetalDown(GameObject go, PointerEventData data)
    {
        if (!m_isGameing)
        {
            return;
        }
        if (m_ctype == CostType.None)
        {
            return;
        }
        int idx = Convert.ToInt32(go.name);
        if (m_flower.IsDroping(idx))
        {
            return;
        }
        m_dragPetal = go;
    }

    private void CheckOver()
    {
        // The round ends only when the last tween finishes; with 5 petals, the fifth completion
        // triggers it.
        if (m_dropNum == m_flower.PetalsNum)
        {
            m_flower.DropOver();
            // Reports a score of 0, then broadcasts OnActivityEnd with the stored result text.
            SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Draw, 0);
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnActivityEnd, ActivityType.Draw, m_resultStr);
            if (m_noGain)
            {
                Main.AudioManager.Play(SoundID.PetalWrong, false, null);
            }
            else
            {
                Main.AudioManager.Play(SoundID.PetalRight, false, null);
            }
        }
    }

    public void Pause()
    {

    }

    public void Resume()
    {

    }

    public void Start(object[] args)
    {
        // args[0] must be a bool; true means gold.
        bool isGold = (bool)args[0];
        if (isGold)
        {
            OnClickCostGoldBtn(null, null);
        }
        else
        {
            OnClickCostDiamondBtn(null, null);
        }
        // If the balance check failed, m_ctype stays None and the round does not start.
        if (m_ctype == CostType.None)
        {
            return;
        }
        m_isGameing = true;
        m_dropNum = 0;
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.DrawBGM, false, null);
        Find("Btns").SetActive(false);
    }


    public void Over()
    {
        // Setting m_ctype back to None allows a new request. m_dropNum is reset in Start, not
        // here.
        m_ctype = CostType.None;
        m_isGameing = false;
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM, false, null);
        // The flower restarts first so that RegisterPetals hooks the restarted petals.
        m_flower.Restart();
        RegisterPetals();
    }
}
