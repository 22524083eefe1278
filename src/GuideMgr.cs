/*
 * Holds the tutorial steps and whether the battle tutorial is active. OnInit copies every row of
 * the guide table into GuideStep objects keyed by ID, and indexes the steps that a boss skill
 * triggers. ReqFinishGuide reports a finished step, and the server's reply stores the new step
 * number on UserMgr. Both that reply and the OnNotifyGuide event turn the battle tutorial flag on
 * exactly when the stored step is 0.
 */
using System.Collections.Generic;
using Contract.Hall;
using UnityEngine;

/// <summary>
/// 新手流程步骤结构
/// </summary>
public class GuideStep
{
    public int ID;
    /// <summary>
    /// True when the table row's Force is 1.
    /// </summary>
    public bool mask;
    public Vector2 btnPosition;
    public string tipStr;
    public Vector2 tipPosition;
    /// <summary>
    /// 指示按钮名
    /// </summary>
    public string btnName;
    public float delay;
    /// <summary>
    /// ID of the following step, copied from the table unchanged.
    /// </summary>
    public int nextStep;
}

public class GuideMgr : SingletonManager<GuideMgr>
{
    /// <summary>
    /// 新手流程步骤字典
    /// </summary>
    Dictionary<int, GuideStep> m_guideStepDict;
    /// <summary>
    /// 是否处于战斗新手流程
    /// </summary>
    private bool m_isBattleGuideOn = true;
    /// <summary>
    /// 战斗中引导BOSS技能释放
    /// </summary>
    private Dictionary<int, int> m_doGuideBossSkill;
    /// <summary>
    /// Starts true, so the battle tutorial counts as on until the first notify or server reply says
    /// otherwise.
    /// </summary>
    public bool IsBattleGuide
    {
        get { return m_isBattleGuideOn; }
    }

    /// <summary>
    /// 索引新手流程步骤
    /// </summary>
    public GuideStep GetStep(int id)
    {
        // Returns null for an unknown id.
        GuideStep temp = null;
        m_guideStepDict.TryGetValue(id, out temp);
        return temp;
    }

    public override void OnInit()
    {
        //请求更新新手指引
        Main.NetworkManager.AddListener(140, OnResultUpdateNovice);
        // Recomputes the flag from UserMgr each time OnNotifyGuide is raised.
        Singleton<EventManager>.instance.RegistEvent(NetEventType.OnNotifyGuide, OnNotifyGuide);
        //缓存步骤
        m_guideStepDict = new Dictionary<int, GuideStep>();
        m_doGuideBossSkill = new Dictionary<int, int>();
        int amount = Singleton<GuideBaseManager>.instance.Size;
        for (int i = 0; i < amount; i++)
        {
            GuideBase guideBase = Singleton<GuideBaseManager>.instance.Get(i);
            GuideStep guideStep = new GuideStep();
            guideStep.ID=guideBase.ID;
            guideStep.mask = guideBase.Force==1;
            guideStep.btnPosition = new Vector2(guideBase.ButtonPosX, guideBase.ButtonPosY);
            guideStep.tipStr = guideBase.TipContent;
            guideStep.tipPosition = new Vector2(guideBase.TipPosX,guideBase.TipPosY);
            guideStep.btnName = guideBase.ButtonName;
            guideStep.delay = guideBase.Delay;
            guideStep.nextStep = guideBase.NextStep;
            // Indexer assignment means a later row with the same ID replaces the earlier one.
            m_guideStepDict[guideBase.ID] = guideStep;
            //索引帮助提示ID
            if (guideBase.BossSkill != 0)
            {
                // Add throws on a repeated BossSkill value, so each skill can point at one step
                // only. A value of 0 means no skill and is skipped.
                m_doGuideBossSkill.Add(guideBase.BossSkill,guideBase.ID);
            }
        }
        base.OnInit();
    }

    public int GetStepIDByBossSkill(int SkillID)
    {
        // Returns 0 when the skill has no tutorial step.
        int stepID = 0;
        m_doGuideBossSkill.TryGetValue(SkillID, out stepID);
        return stepID;

    }

    public override void OnDestory()
    {
        base.OnDestory();
    }

    /// <summary>
    /// 请求完成指引
    /// </summary>
    public void ReqFinishGuide(int step)
    {
        // Sends the step number. The reply is handled in OnResultUpdateNovice.
        Contract.Hall.UpdateGuideStepContract c = new Contract.Hall.UpdateGuideStepContract();
        c.Num = step;
        Main.NetworkManager.SendMsg<Contract.Hall.UpdateGuideStepContract>((int)Contract.Hall.ProtocolHall.SC_UpdateGuideStep, c);
    }

    void OnNotifyGuide(params object[] param)
    {
        m_isBattleGuideOn = SingletonManager<UserMgr>.instance.GuideStep == 0;
    }

    /// <summary>
    /// 更新新手指引
    /// 将返回的新手指引值存入UserMgr
    /// </summary>
    /// <param name="type"></param>
    /// <param name="key"></param>
    /// <param name="buffer"></param>
    public void OnResultUpdateNovice(Contract.Common.ServerType type, int key, ByteBuffer buffer)
    {
        var msg = Main.NetworkManager.Deserialize<Contract.Hall.ResultUpdateGuideStepContract>(buffer);
        // Only Result 0 stores the number. Any other result keeps the old step and flag.
        if (msg.Result == 0)
        {
            SingletonManager<UserMgr>.instance.GuideStep = msg.Num;
            m_isBattleGuideOn = SingletonManager<UserMgr>.instance.GuideStep == 0;
        }
    }
}
