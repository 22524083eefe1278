/*
 * Runs a timed pick-and-drag mini game with cauliflower and tomato pieces. Start or a paid relive
 * goes through OnStart, which clears old pieces and begins GenVegetable's self-rescheduling timer
 * chain. That chain spawns pieces in patterns that get denser as m_genCount rises. Each piece is
 * kept in both m_vegetableLst and m_vegetableDict. OnUpdate drags the held piece and asks every
 * piece to CheckTime. Score adds points per type; GameOver stops everything and either offers a
 * paid relive or hands the total to ActivityWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class PickWindow : SingletonWindow<PickWindow>, IActivity
{
    public GameObject m_cauliGo;
    public GameObject m_tomatoGo;
    public RectTransform m_cauliArea;
    public RectTransform m_tomatoArea;
    /// <summary>
    /// Every live piece is in both collections. The list drives per-frame checks, pause, resume and
    /// disposal. The dict maps a GameObject instance ID back to its Vegetable for press events.
    /// Both are filled together in GenOneVegetable and cleared together in OnStart, OnShow and
    /// Over.
    /// </summary>
    private List<Vegetable> m_vegetableLst = new List<Vegetable>();
    private Dictionary<int, Vegetable> m_vegetableDict = new Dictionary<int, Vegetable>();
    /// <summary>
    /// Set on pointer down and cleared on pointer up; OnUpdate moves only this piece.
    /// </summary>
    private Vegetable m_dragingVegetable;

    /// <summary>
    /// Replaced on every GenVegetable call, so Pause, Resume and GameOver always act on the one
    /// pending timer of the chain.
    /// </summary>
    private Timer genTimer;

    /// <summary>
    /// Number of generation rounds per difficulty tier in GenVegetable.
    /// </summary>
    private const int DifficultyInterval = 4;

    private int m_cauliScore = 0;
    private int m_tomatoScore = 0;

    private bool m_isPlaying = false;
    private bool m_isPausing = false;
    /// <summary>
    /// Counts scheduled rounds and selects the tier. A relive passes it back into OnStart, so
    /// difficulty resumes where play stopped.
    /// </summary>
    private int m_genCount = 0;
    /// <summary>
    /// Number of relives bought this session; it indexes the relive price list in GameOver and is
    /// reset only in Start.
    /// </summary>
    private int m_reliveNum = 0;

    public override string bundle
    {
        get
        {
            return "pick";
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        m_cauliGo = Find("Cauli");
        m_tomatoGo = Find("Tomato");
        m_cauliArea = Find<RectTransform>("RightArea");
        m_tomatoArea = Find<RectTransform>("LeftArea");
       
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        m_vegetableLst.Clear();
        m_vegetableDict.Clear();
        // Play begins only through Start, so the window opens idle and shows whatever scores
        // remain until OnStart resets them.
        m_isPlaying = false;
        m_isPausing = false;
        RefreshScore();
    }

    private void OnPressVegetable(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        // Presses while paused are dropped, so no piece can enter a drag state.
        if (m_isPausing)
        {
            return;
        }
        Vegetable vege;
        // The key is the instance ID that GenOneVegetable registered for this GameObject.
        m_vegetableDict.TryGetValue(go.GetInstanceID(), out vege);
        if(vege == null)
        {
            Util.LogError("The vegetable is null!");
            return;
        }
        vege.IsDrag = true;
        m_dragingVegetable = vege;
    }

    private void OnPressVegetableUp(GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        // A release with nothing held, such as after a press ignored during pause, is a no-op.
        if (m_dragingVegetable == null)
            return;
        m_dragingVegetable.IsDrag = false;
        m_dragingVegetable = null;
    }

    public override void RegistEvents()
    {
        RegistEvent(UIEventType.OnSuccessBuyGood, OnSuccessBuyGood);
        base.RegistEvents();
    }

    private void OnSuccessBuyGood(object[] param)
    {
        int id = Convert.ToInt32(param[0]);
        // Only purchases of relive props restart the game; other purchase events are ignored.
        if(!PropID.ActivityRelive.Contains(id))
        {
            return;
        }

        // Counting the relive first makes the next GameOver offer the next price in
        // PropID.ActivityRelive.
        m_reliveNum++;
        // Restarts with the current scores and round count, so the round keeps its progress and
        // tier.
        OnStart(m_cauliScore, m_tomatoScore, m_genCount);
    }

    private void GenOneVegetable(bool isTop, bool goleft)
    {
        // Range over ints excludes the upper bound, so r is 0 or 1 with even odds.
        int r = UnityEngine.Random.Range(0, 2);
        Vegetable vege;
        if (r == 1)
        {
            vege = new Vegetable(VegetableType.Cauli, isTop, goleft);
        }
        else
        {
            vege = new Vegetable(VegetableType.Tomato, isTop, goleft);
        }

        // Pointer handlers are attached per piece, so pressing any piece routes back through
        // OnPressVegetable.
        UIEventListener lis = Register(vege.Go);
        lis.OnDown = OnPressVegetable;
        lis.OnUp = OnPressVegetableUp;

        m_vegetableLst.Add(vege);
        m_vegetableDict.Add(vege.Go.GetInstanceID(), vege);
        vege.BeginMove();
    }


    private bool lastBornTop = false;
    private bool lastGoLeft = false;

    /// <summary>
    /// The callback of each timer spawns pieces and then calls GenVegetable again, building the
    /// next timer. This repeats until m_isPlaying is false. With DifficultyInterval 4, rounds 0-3
    /// use a 1.5s single top piece and rounds 4-7 alternate top and bottom. Rounds 8-11 spawn one
    /// piece on each row, rounds 12-15 use 1.2s pairs, and rounds 16-23 use 0.8s. Rounds 24-31 use
    /// 0.8s pairs, rounds 32-39 use 1.0s triples, and round 40 onward uses 0.8s with four pieces.
    /// </summary>
    private void GenVegetable()
    {
        if (!m_isPlaying)
            return;
        if (m_genCount < DifficultyInterval)
        {
            genTimer = new Timer(1.5f,1, () =>
            {
                GenOneVegetable(true, UnityEngine.Random.Range(0, 2) == 0);
                GenVegetable();
            });
        }
        else if(m_genCount < 2*DifficultyInterval)
        {
            genTimer = new Timer(1.5f,1, () =>
            {
                // lastBornTop flips after each spawn, so successive rounds switch rows.
                GenOneVegetable(lastBornTop, UnityEngine.Random.Range(0, 2) == 0);
                lastBornTop = !lastBornTop;
                GenVegetable();
            });
        }
        else if (m_genCount < 3 * DifficultyInterval)
        {
            genTimer = new Timer(1.5f,1, () =>
            {
                GenOneVegetable(lastBornTop, UnityEngine.Random.Range(0, 2) == 0);
                // The two pieces go to opposite rows; lastBornTop is not flipped here, so the pair
                // layout repeats each round.
                GenOneVegetable(!lastBornTop, UnityEngine.Random.Range(0, 2) == 0);
                GenVegetable();
            });
        }
        else if (m_genCount < 4 * DifficultyInterval)
        {
            genTimer = new Timer(1.2f,1, () =>
            {
                for (int i = 0; i < 2; i++)
                {
                    // Spawns the first piece toward the left and the second toward the right.
                    // Because lastBornTop flips between them, they land on different rows, and
                    // after two flips the flag ends where it started.
                    GenOneVegetable(lastBornTop, i == 0);
                    lastBornTop = !lastBornTop;
                }
                GenVegetable();
            });
        }
        else if (m_genCount < 5 * DifficultyInterval)
        {
            genTimer = new Timer(1.2f,1, () =>
            {
                for (int i = 0; i < 2; i++)
                {
                    // Both pieces share a row, one heading left and one right; the row switches
                    // once per round afterwards.
                    GenOneVegetable(lastBornTop, i == 0);
                }
                lastBornTop = !lastBornTop;
                GenVegetable();
            });
        }
        else if (m_genCount < 6 * DifficultyInterval)
        {
            genTimer = new Timer(0.8f,1, () =>
            {
                GenOneVegetable(lastBornTop, UnityEngine.Random.Range(0, 2) == 0);
                lastBornTop = !lastBornTop;
                GenVegetable();
            });
        }
        else if (m_genCount < 8 * DifficultyInterval)
        {
            genTimer = new Timer(0.8f,1, () =>
            {
                int num = 2;
                for (int i = 0; i < num; i++)
                {
                    GenOneVegetable(lastBornTop, i == 0);
                }
                lastBornTop = !lastBornTop;
                GenVegetable();
            });
        }
        else if (m_genCount < 10 * DifficultyInterval)
        {
            genTimer = new Timer(1.0f,1, () =>
            {
                int num = 2;
                for (int i = 0; i < num; i++)
                {
                    // Two top pieces go left and right plus one bottom piece in a random
                    // direction, three per round.
                    GenOneVegetable(true, i==0);
                }
                GenOneVegetable(false, UnityEngine.Random.Range(0, 2) == 0);

                GenVegetable();
            });
        }
        else
        {
            // Final tier: every 0.8s, a left and right piece on each row, four in all.
            genTimer = new Timer(0.8f,1, () =>
            {
                int num = 2;
                for (int i = 0; i < num; i++)
                {
                    GenOneVegetable(true, i == 0);
                }
                for (int i = 0; i < num; i++)
                {
                    GenOneVegetable(false, i == 0);
                }
                GenVegetable();
            });
        }

        // Counted when the round is scheduled, not when it fires, so the tier of the next call
        // already reflects this round.
        m_genCount++;
        genTimer.Start();
    }


    private void OnStart(int cauliscore = 0, int tomatoscore = 0, int count = 0)
    {
        Main.AudioManager.Play(SoundID.PickBGM);
        // Any pieces left from an earlier round are disposed before the collections are cleared.
        for (int i = 0; i < m_vegetableLst.Count; i++)
        {
            m_vegetableLst[i].Dispose();
        }
        m_vegetableLst.Clear();
        m_vegetableDict.Clear();
        m_isPlaying = true;
        m_cauliScore = cauliscore;
        m_tomatoScore = tomatoscore;
        RefreshScore();
        m_genCount = count;
        // Setting m_isPlaying before this call matters, because GenVegetable returns without
        // scheduling when it is false.
        GenVegetable();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if(!m_isPlaying)
        {
            return;
        }
        if (m_isPausing)
            return;
        // The held piece follows the mouse only while the left button stays down;
        // OnPressVegetableUp clears it on release.
        if(m_dragingVegetable != null && Input.GetMouseButton(0))
        {
            m_dragingVegetable.Drag(Input.mousePosition);
        }

        if (m_vegetableLst.Count > 0)
        {
            // m_isPlaying is rechecked on each pass, so the sweep stops as soon as play ends
            // partway through.
            for(int i = 0; i< m_vegetableLst.Count && m_isPlaying; i++)
            {
                m_vegetableLst[i].CheckTime();
            }
        }
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    public void Score(VegetableType type)
    {
        // Types other than Cauli and Tomato add nothing but still refresh the labels.
        switch (type)
        {
            case VegetableType.Cauli:
                m_cauliScore++;
                break;
            case VegetableType.Tomato:
                m_tomatoScore++;
                break;
        }
        RefreshScore();
    }

    private void RefreshScore()
    {
        // TScore shows tomatoes, CScore shows cauliflowers, and TotalScore shows their sum.
        Find<Text>("TScore/Text").text = "x" + m_tomatoScore;
        Find<Text>("CScore/Text").text = "x" + m_cauliScore;
        Find<Text>("TotalScore/Text").text = (m_tomatoScore +m_cauliScore)+ "";
    }

    public void GameOver()
    {
        Main.AudioManager.Play(SoundID.FruitFail);
        m_isPlaying = false;
        // genTimer holds the pending timer of the chain that OnStart began, so stopping it ends
        // all further spawning.
        genTimer.Stop();
        for (int i = 0; i < m_vegetableLst.Count; i++)
        {
            m_vegetableLst[i].Stop();
        }

        // Only paying users are offered a relive; everyone else ends the round at once.
        if (SingletonManager<UserMgr>.instance.Paid)
        {
            // The price index is clamped to the last entry. For example, with three relive props
            // and m_reliveNum 5, index min(5, 2) = 2 is used, so extra relives keep the top price.
            int propid = PropID.ActivityRelive[Mathf.Min(m_reliveNum, PropID.ActivityRelive.Count-1)];
            PropBase prop = Singleton<PropBaseManager>.instance.Find(propid, -1, -1, -1);

            Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow);
            Util.ShowConfirmAndCancleWindow(string.Format(Util.GetContent("Activity_Tip1"), prop.Diamond), () =>
            {
                Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
                // With too few diamonds, the player sees a tip and the round ends with the current
                // total.
                if (prop.Diamond > SingletonManager<UserMgr>.instance.Diamond)
                {
                    SingletonWindow<FloatTipWindow>.instance.Show(Util.GetContent("NotEnoughDiamond"));
                    SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Pick, m_tomatoScore + m_cauliScore);
                }
                else
                {
                    // No restart happens here; play resumes only when the purchase success event
                    // reaches OnSuccessBuyGood.
                    SingletonManager<MarketMgr>.instance.ReqBuy(propid, (int)EnumPayType.Money, 1);
                }
                
            }, () =>
            {
                Singleton<WindowManager>.instance.CloseWindow(WindowType.TitleWindow);
                SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Pick, m_tomatoScore + m_cauliScore);
            });
        }
        else
        {
            SingletonWindow<ActivityWindow>.instance.GameOver(ActivityType.Pick, m_tomatoScore + m_cauliScore);
        }
    }

    /// <summary>
    /// Pieces and the pending timer freeze, and m_isPausing makes OnUpdate and OnPressVegetable
    /// skip their work until Resume clears it.
    /// </summary>
    public void Pause()
    {
        for (int i = 0; i < m_vegetableLst.Count; i++)
        {
            m_vegetableLst[i].Pause();
        }

        genTimer.Pause();
        m_isPausing = true;
    }

    public void Resume()
    {
        for (int i = 0; i < m_vegetableLst.Count; i++)
        {
            m_vegetableLst[i].Resume();
        }
        genTimer.Resume();
        m_isPausing = false;
    }

    /// <summary>
    /// Activity entry point: relive count resets and the server is told play began before a fresh
    /// round at zero scores and round zero.
    /// </summary>
    public void Start(object[] args)
    {
        m_reliveNum = 0;
        SingletonManager<ActivityMgr>.instance.ReqPickStart();
        Main.AudioManager.StopBgm();
        OnStart();
    }

    /// <summary>
    /// Clears the pieces and swaps back to the activity music; scores and m_isPlaying are left as
    /// they are.
    /// </summary>
    public void Over()
    {
        for (int i = 0; i < m_vegetableLst.Count; i++)
        {
            m_vegetableLst[i].Dispose();
        }
        m_vegetableLst.Clear();
        m_vegetableDict.Clear();
        Main.AudioManager.StopBgm();
        Main.AudioManager.Play(SoundID.ActivityBGM);
    }
}
