/*
 * Runs a ten-second bun-eating race between the player (role 1) and two robot roles (2 and 3).
 * Start calls OnClickStart, which resets the counts and, after a 0.618-second ready timer, starts
 * the countdown and both robot timers. Each robot timer fires once, calls Play for its role, then
 * schedules the next bite with a new random delay. OnUpdate counts down, moves the "first" marker
 * over the leader, and on timeout stops the robots. After the TimeOut scale tween and a 0.8-second
 * wait, it reports the player's count and plays win or lose animations. Pause and Resume freeze
 * the timers and countdown together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.EventSystems;
using DG.Tweening;


public class EatWindow : SingletonWindow<EatWindow>, IActivity
{
    List<Sprite> m_spriteCache;

    /// <summary>
    /// Click counts keyed by role number 1 to 3. OnUpdate and Play index it directly, so all three
    /// keys must exist; OnClickStart adds them.
    /// </summary>
    Dictionary<int, int> m_clickNum = new Dictionary<int, int>();

    /// <summary>
    /// The player's last button: 1 is left, 2 is right. Each handler ignores a repeat of its own
    /// side, so taps must alternate to score.
    /// </summary>
    int m_pressIdx;

    int m_winnerIdx;

    GameObject m_gainPanel;

    Timer m_readyTimer;

    float EATINGTIME = 10;

    /// <summary>
    /// The countdown runs only while this is positive; -1 means no round is running.
    /// </summary>
    float m_countDown = -1;

    Tweener m_scaleTweener;

    /// <summary>
    /// A robot's delay is drawn between one random entry here and one in m_maxArray. For example,
    /// 0.12 and 0.18 give a bite every 0.12 to 0.18 seconds.
    /// </summary>
    float[] m_minArray = new float[] { 0.08f, 0.12f };

    float[] m_maxArray = new float[] { 0.18f, 0.22f };

    bool m_pausing;

    Timer m_robot2Timer;

    Timer m_robot3Timer;

    /// <summary>
    /// X positions for the "first" marker, indexed by the 0-based leading role.
    /// </summary>
    int[] m_fireOffsetx = new int[] { 0, -320, 350 };

    public override string bundle
    {
        get
        {
            return "eat";
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        m_spriteCache = new List<Sprite>();
    }

    public override void OnShow(params object[] param)
    {
        Find("UI/Eating").SetActive(false);
        Find("first").SetActive(false);
        Refresh();
        base.OnShow(param);
    }

    private void Refresh()
    {
        Find<MeshRenderer>("first/Skeleton").sortingOrder = SortingOrder + 1;
        Find<SkeletonAnimation>("first/Skeleton").state.SetAnimation(1, "Play", true);
        for (int i = 0; i < 3; i++)
        {
            Find<Text>("Roles/" + (i + 1) + "/ComboTxt").text = string.Empty;
            string role = "Roles/" + (i + 1);
            Find<MeshRenderer>(role + "/Role").sortingOrder = SortingOrder + 2;
            Find<SkeletonAnimation>(role + "/Role").state.SetAnimation(1, "Start", true);
            for (int j = 0; j < 9; j++)
            {
                // Buns are shown or hidden according to the manager's CanEat flag.
                Find("buns/" + (i + 1) + "/" + (j + 1)).SetActive(SingletonManager<ActivityMgr>.instance.CanEat);
            }
        }
    }
   
    public override void RegistEvents()
    {
        base.RegistEvents();
        Register(Find("UI/Eating/Btns/Left"), false).onClick = OnClickLeft;
        Register(Find("UI/Eating/Btns/Right"), false).onClick = OnClickRight;
        RegistEvent(UIEventType.OnUserDataChanged, OnUserDataChanged);
    }

    private void OnUserDataChanged(object[] param)
    {
       
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Bobs the arrow 5 units up and down with a 2-second period.
        Find<RectTransform>("Roles/1/Arrow").anchoredPosition = new Vector2(22.0f, 242.0f + 5 * Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI));
        if(m_countDown > 0 && !m_pausing)
        {
            m_countDown -= Time.deltaTime;
            Find<Text>("UI/Eating/Time/Text").text = string.Format("{0:0.00}", Mathf.Max(0, m_countDown));
            // The leader is found by strict greater-than, so ties keep the earlier role. If every
            // count is 0, m_winnerIdx keeps its previous value. With counts 12, 15 and 15, index 1
            // (role 2) leads.
            int max = 0;
            for (int i = 0; i < m_clickNum.Count; i++)
            {
                int key = i + 1;
                if(max < m_clickNum[key])
                {
                    max = m_clickNum[key];
                    m_winnerIdx = i;
                }
            }
            Find<RectTransform>("first").anchoredPosition = new Vector2(m_fireOffsetx[m_winnerIdx], -133);
            // This fires once, because the outer check stops running once the countdown is
            // negative.
            if (m_countDown < 0)
            {
                Main.AudioManager.Play(SoundID.EatTimeOut, false, null);
                Main.AudioManager.StopBgm();
                Find<RectTransform>("UI/Eating/TimeOut").localScale = Vector2.one * 10;
                Find("UI/Eating/TimeOut").SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    string role = "Roles/" + (i + 1) + "/Role";
                    Find<SkeletonAnimation>(role).state.SetAnimation(1, "Eat", true);
                }
                Find<RectTransform>("UI/Eating/TimeOut").DOScale(Vector2.one * 2, 0.3f).onComplete = () =>
                {
                    DOVirtual.Float(0, 1, 0.8f, null).onComplete = () =>
                    {
                        // The player's own count is the reported score.
                        SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Eat, m_clickNum[1]);
                        Find("UI/Eating").SetActive(false);
                        for (int i = 0; i < 3; i++)
                        {
                            string role = "Roles/" + (i + 1) + "/Role";
                            if (m_winnerIdx == i)
                            {
                                Find<SkeletonAnimation>(role).state.SetAnimation(1, "Win", true);
                            }
                            else
                            {
                                Find<SkeletonAnimation>(role).state.SetAnimation(1, "Lose", true);
                            }
                        }
                        if(m_winnerIdx == 0)
                        {
                            Main.AudioManager.Play(SoundID.EatBrag, false, null);
                            Main.AudioManager.Play(SoundID.EatVictory, false, null);
                        }
                        else
                        {
                            Main.AudioManager.Play(SoundID.EatDefeat, false, null);
                        }
                    };
                };
                // Stopping robot 2 also shuts off player input, since the click handlers require
                // its timer to be running.
                m_robot2Timer.Stop();
                m_robot3Timer.Stop();
            }
        }
        
    }

    public override void OnClose()
    {
        m_spriteCache.Clear();
        base.OnClose();
    }

    private void Play(int idx, bool isleft)
    {
        string role = "Roles/" + idx;
        Find<SkeletonAnimation>(role + "/Role").state.SetAnimation(1, isleft ? "Left" : "Right", false);
        m_clickNum[idx]++;
        if(m_clickNum[idx] != 0)
        {
            // Pulses the combo text up to 1.2 and back to 1 over 0.2 seconds.
            m_scaleTweener = Find<RectTransform>(role + "/ComboTxt").DOScale(1.2f, 0.1f).SetEase(Ease.InCubic);
            m_scaleTweener.onComplete = () =>
            {
                m_scaleTweener = Find<RectTransform>(role + "/ComboTxt").DOScale(1f, 0.1f).SetEase(Ease.OutCubic);
            };
        }
        
        Find<Text>(role + "/ComboTxt").text = string.Format("{0}", m_clickNum[idx]);
        // Each plate has nine buns, and one is hidden per count. Every tenth count refills the
        // plate: count 7 hides bun 7, count 10 gives 0 and shows all nine, and count 11 hides bun
        // 1 again.
        int bunIdx = m_clickNum[idx] % 10;
        if(bunIdx == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                Find("buns/" + idx + "/" + (i + 1)).SetActive(true);
            }
        }
        else
        {
            Find("buns/" + idx + "/" + bunIdx).SetActive(false);
        }
    }
    
    private void Robot2Begin()
    {
        // The delay is drawn again for every bite, so the robots' pace varies.
        float time = UnityEngine.Random.Range(m_minArray[UnityEngine.Random.Range(0, 2)], m_maxArray[UnityEngine.Random.Range(0, 2)]);
        m_robot2Timer = new Timer(time, 1, Robot2Play, null);
        m_robot2Timer.Start();
    }

    private void Robot2Play()
    {
        // Robots alternate left and right by the parity of their count.
        Play(2, m_clickNum[2] % 2 == 0);
        Robot2Begin();
    }

    private void Robot3Begin()
    {
        float time = UnityEngine.Random.Range(m_minArray[UnityEngine.Random.Range(0, 2)], m_maxArray[UnityEngine.Random.Range(0, 2)]);
        m_robot3Timer = new Timer(time, 1, Robot3Play, null);
        m_robot3Timer.Start();
    }

    private void Robot3Play()
    {
        Play(3, m_clickNum[3] % 2 == 0);
        Robot3Begin();
    }

    public void OnClickLeft(GameObject go, PointerEventData data)
    {
        if(m_pressIdx == 1)
        {
            return;
        }
        // Robot 2's timer is the sign that a round is live, so taps before the ready delay or
        // after timeout are ignored.
        if (m_robot2Timer == null || !m_robot2Timer.isRunning)
        {
            return;
        }
        m_pressIdx = 1;
        Main.AudioManager.Play(SoundID.EatClick, false, null);
        Play(1, true);
    }

    public void OnClickRight(GameObject go, PointerEventData data)
    {
        if (m_pressIdx == 2)
        {
            return;
        }
        if (m_robot2Timer == null || !m_robot2Timer.isRunning)
        {
            return;
        }
        m_pressIdx = 2;
        Main.AudioManager.Play(SoundID.EatClick, false, null);
        // Both buttons score for role 1; only the animation differs.
        Play(1, false);
    }

    public void OnClickStart(GameObject go, PointerEventData data)
    {
        SingletonManager<ActivityMgr>.instance.ReqCanEat();
        Find("UI/Eating").SetActive(true);
        Find("UI/Eating/TimeOut").SetActive(false);
        Find("first").SetActive(true);
        m_pressIdx = 0;
        m_winnerIdx = 0;
        m_clickNum.Clear();
        m_clickNum.Add(1, 0);
        m_clickNum.Add(2, 0);
        m_clickNum.Add(3, 0);
        for (int i = 0; i < 3; i++)
        {
            Find<Text>("Roles/" + (i + 1) + "/ComboTxt").text = "0";
        }
        // After 0.618 seconds the countdown starts and both robots begin.
        m_readyTimer = new Timer(0.618f, 1, () =>
        {
            m_countDown = EATINGTIME;
            Robot2Begin();
            Robot3Begin();
        }, null);
        m_readyTimer.Start();
    }

    public void Start(object[] args)
    {
        OnClickStart(null, null);
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.EatBGM, false, null);
        // Multi-touch lets both buttons be tapped together; Over turns it off again.
        Input.multiTouchEnabled = true;
    }

    public void Over()
    {
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM, false, null);
        Input.multiTouchEnabled = false;
    }

    public void Pause()
    {
        if (m_readyTimer != null)
        {
            m_readyTimer.Pause();
        }
        // OnUpdate checks m_pausing, so the countdown freezes along with the timers.
        m_pausing = true;
        if (m_robot2Timer != null)
        {
            m_robot2Timer.Pause();
        }
        if (m_robot3Timer != null)
        {
            m_robot3Timer.Pause();
        }
    }

    public void Resume()
    {
        if (m_readyTimer != null)
        {
            m_readyTimer.Resume();
        }
        m_pausing = false;
        if (m_robot2Timer != null)
        {
            m_robot2Timer.Resume();
        }
        if (m_robot3Timer != null)
        {
            m_robot3Timer.Resume();
        }
    }
}
