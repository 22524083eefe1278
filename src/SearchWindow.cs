using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;
using Spine.Unity;

public class SearchWindow : SingletonWindow<SearchWindow>, IActivity
{
    private class Diff
    {
        public int number;
        public float during;
        public bool multi;

        public Diff(int num, float time, bool isTwo)
        {
            number = num;
            during = time;
            multi = isTwo;
        }
    }

    public SearchWindow() { }

    public override string bundle
    {
        get { return "search"; }
    }

    private GameObject m_eyeGo;
    private SkeletonAnimation m_eyeSkel;
    private List<Hat> m_hatList = new List<Hat>();
    private List<Diff> m_diffLst = new List<Diff>();
    private int m_two = -1;
    private Round m_round;
    private int m_roundIdx;
    private int m_one;
    private int m_chanceCount = 1;
    private List<int> m_imgIdxLst = new List<int>();
    private int m_findIdx;

    Timer riseOther;
    Timer judgeTimer;
    Timer waitNextTimer;

    private bool m_isCanChose = false;

    public override void OnInit()
    {
        m_diffLst.Add(new Diff(6, 0.6f, false));
        m_diffLst.Add(new Diff(8, 0.5f, false));
        m_diffLst.Add(new Diff(10, 0.4f, false));
        m_diffLst.Add(new Diff(11, 0.3f, false));
        m_diffLst.Add(new Diff(8, 0.6f, true));
        m_diffLst.Add(new Diff(8, 0.5f, true));
        m_diffLst.Add(new Diff(10, 0.4f, true));
        m_diffLst.Add(new Diff(10, 0.3f, true));
        m_diffLst.Add(new Diff(13, 0.2f, true));
        m_diffLst.Add(new Diff(15, 0.15f, true));
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        m_hatList.Clear();
        for (int i = 0; i < 3; i++)
        {
            Hat hat = new Hat(Find("Hats/" + i), (HatPos)i);
            m_hatList.Add(hat);
        }
        m_roundIdx = -1;
        this.Find<Text>("TotalRound/Text").text = "0";
        m_eyeGo = Find("Eye");
        m_eyeSkel = m_eyeGo.GetComponent<SkeletonAnimation>();
        m_eyeGo.GetComponent<MeshRenderer>().sortingOrder = SearchWindow.instance.SortingOrder + 1;
        m_eyeSkel.state.SetAnimation(0, "Play", true);
        Find("Tip").SetActive(false);
        Find("TotalRound").SetActive(false);
        this.Find<Text>("Tip/Text").text = Util.GetContent("Search_Tip");
        m_isCanChose = false;
        Find("Chance").SetActive(false);
    }
    private void NextRound(bool right = true)
    {
        m_isCanChose = false;
        if (right != true)
        {
            m_chanceCount--;
        }
        else
        {
            m_chanceCount = 1;
        }
        RefreshChance();
        if (m_chanceCount == 0)
        {
            ActivityWindow.instance.GameOver(ActivityType.Search, m_roundIdx);
            return;
        }

        Find("Tip").SetActive(false);
        m_eyeGo.SetActive(false);
        if (right) { m_roundIdx++; }
        int idx = Mathf.Min(m_roundIdx, m_diffLst.Count - 1);
        Diff thisDiff = m_diffLst[idx];
        if (thisDiff.multi && m_two == -1)
        {
            while (m_two == m_one || m_two == -1)
            {
                m_two = UnityEngine.Random.Range(0, 3);
            }
            m_hatList[m_two].SetKitsShow(m_imgIdxLst[1]);
        }

        m_round = new Round(thisDiff.number, thisDiff.during, m_hatList, RoundOver);
        m_round.Go();
        this.Find<Text>("TotalRound/Text").text = m_roundIdx + "";
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.SearchBGM);

    }
    private void RoundOver()
    {
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.DrawBGM);

        m_eyeGo.SetActive(true);
        m_isCanChose = true;
        m_findIdx = m_imgIdxLst[0];
        if (m_two != -1)
        {
            int ran = UnityEngine.Random.Range(0, m_imgIdxLst.Count);
            m_findIdx = m_imgIdxLst[ran];
        }

        for (int i = 0; i < 3; i++)
        {
            int k = i + 1;
            Find("Tip/Kits" + k).SetActive(i == m_findIdx);
        }
        Find("Tip").SetActive(true);

    }
    public override void RegistEvents()
    {
        for (int i = 0; i < 3; i++)
        {
            Register(Find("Hats/" + i), true).onClick = OnClickHat;
        }
        base.RegistEvents();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
#if UNITY_EDITOR
        if (Input.GetKeyUp(KeyCode.Space))
        {
            NextRound(true);
        }
#endif
    }
    public override void OnClose()
    {
        base.OnClose();
    }



    private void RefreshChance()
    {
        for (int i = 0; i < 2; i++)
        {
            int k = i + 1;
            Find("Chance/" + k).SetActive(i < m_chanceCount);
        }
    }
    private void OnClickHat(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        if (!m_isCanChose)
        {
            return;
        }

        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.SearchClick);

        m_isCanChose = false;
        int num = Convert.ToInt32(go.name);
        Hat clickHat = m_hatList[num];
        clickHat.Up();
        Util.Log("Dest:" + m_findIdx + "Click:" + num + "Show:" + clickHat.IsKitsShow(m_findIdx));
        waitNextTimer = new Timer(1f, 1, () =>
        {
            clickHat.HideRoundResult();
            NextRound(clickHat.IsKitsShow(m_findIdx));
        });
        judgeTimer = new Timer(1.8f, 1, () =>
         {
             clickHat.SetRoundResult(clickHat.IsKitsShow(m_findIdx));

             if (clickHat.IsKitsShow(m_findIdx))
             {
                 Main.AudioManager.Play(SoundID.SearchRight);
             }
             else
             {
                 Main.AudioManager.Play(SoundID.SearchWrong);
             }
             waitNextTimer.Start();
         });

        riseOther = new Timer(0.5f, 1, () =>
        {

            for (int i = 0; i < m_hatList.Count; i++)
            {
                m_hatList[i].Up();
            }
            judgeTimer.Start();
        });

        riseOther.Start();
    }

    public void Pause()
    {
        m_round.Pause();
        for (int i = 0; i < m_hatList.Count; i++)
        {
            m_hatList[i].Pause();
        }
        if (riseOther != null)
        {
            riseOther.Pause();
        }
        if (judgeTimer != null)
        {
            judgeTimer.Pause();
        }
        if (waitNextTimer != null)
        {
            waitNextTimer.Pause();
        }
    }

    public void Resume()
    {
        m_round.Resume();
        for (int i = 0; i < m_hatList.Count; i++)
        {
            m_hatList[i].Resume();
        }
        if (riseOther != null)
        {
            riseOther.Resume();
        }
        if (judgeTimer != null)
        {
            judgeTimer.Resume();
        }
        if (waitNextTimer != null)
        {
            waitNextTimer.Resume();
        }
    }

    public void Start(object[] args)
    {
        SingletonManager<ActivityMgr>.instance.ReqSearchStart();
        Find("TotalRound").SetActive(true);
        int ran = UnityEngine.Random.Range(0, 3);
        m_imgIdxLst.Add(ran);
        while (m_imgIdxLst[0] == ran)
        {
            ran = UnityEngine.Random.Range(0, 3);
        }
        m_imgIdxLst.Add(ran);
        m_one = UnityEngine.Random.Range(0, 3);
        m_two = -1;
        m_hatList[m_one].SetKitsShow(m_imgIdxLst[0]);
        m_chanceCount = 1;
        m_roundIdx = -1;
        NextRound(true);
    }

    public void Over()
    {
        m_imgIdxLst.Clear();
        for (int i = 0; i < m_hatList.Count; i++)
        {
            m_hatList[i].HideAllKits();
            m_hatList[i].Down();
        }
        Find("TotalRound").SetActive(false);
        Find("Tip").SetActive(false);
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM);

    }
}
