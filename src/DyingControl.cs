/*
 * Runs the timed tapping finale of a boss fight. InitDyingState loads the dying-table row and
 * sounds for the current monster and starts the countdown. Each HitMonster call adds a hit, plays
 * sounds and effects, and kills the monster once the target count is reached. Update ticks the
 * timer and, when it runs out, either kills the monster with partial gold or revives it. Both kill
 * paths set isOver, which stops further timer handling, and hand the reward to the DelayToGenGlod
 * coroutine. InitDyingState must run before the others, since they read tblBase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DyingControl : Singleton<DyingControl>
{
    //按住了
    private bool isPress = false;
    //剩余时间
    private float m_leftTime = 0;
    /// <summary>
    /// Hits since InitDyingState reset it. On timeout they are compared against atkCountMin, and
    /// after each hit against atkCount.
    /// </summary>
    private int m_hitCount = 0;

    /// <summary>
    /// Dying-table row for the current monster. It is null until InitDyingState runs.
    /// </summary>
    private MonsterDyingBase tblBase;
    /// <summary>
    /// Set once the monster is killed so Update stops counting down. InitDyingState clears it.
    /// </summary>
    public bool isOver;

    private int sliderHitSound;
    private List<int> screamSound = new List<int>();

    /// <summary>
    /// True while a scream is playing. The audio completion callback clears it, so screams never
    /// overlap.
    /// </summary>
    private bool isPlayScream;

    //动作音效索引
    private int m_screamIdx;

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isPress = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isPress = false;
        }
        // While the button is held during the battle guide, and not during its slide step, the
        // hero follows the pointer. Its local z is then forced to 0 after the screen-to-world
        // conversion.
        if (isPress && SingletonManager<GuideMgr>.instance.IsBattleGuide && !SingletonWindow<GuideWindow>.instance.SlideGuiding)
        {
            Singleton<SceneManager>.instance.Hero.m_trans.position = Singleton<SceneManager>.instance.Camera.ScreenToWorldPoint(Input.mousePosition);
            Singleton<SceneManager>.instance.Hero.m_trans.localPosition = new Vector3(Singleton<SceneManager>.instance.Hero.m_trans.localPosition.x, Singleton<SceneManager>.instance.Hero.m_trans.localPosition.y, 0);
        }


        if (Singleton<SceneManager>.instance.IsDyingState && !isOver)
        {
            m_leftTime -= Time.deltaTime;

            // Once the time drops below zero, the outcome is decided in that same frame.
            if (m_leftTime >= 0)
            {
                SingletonWindow<BattleWindow>.instance.SetLeftTimeFormat(m_leftTime, tblBase.lastTime);
            }
            else
            {
                // A timeout with at least atkCountMin hits still counts as a kill, but with
                // partial gold. Fewer hits revive the monster with relifeHealth.
                if (m_hitCount >= tblBase.atkCountMin)
                {
                    isOver = true;
                    Singleton<SceneManager>.instance.Monster.PlayAction("Death", true);
                    Singleton<SceneManager>.instance.Monster.DeathSound();

                    // Gold scales with the share of the target reached, truncated and capped at
                    // goldCount. For example, atkCount 50, goldCount 200 and 30 hits give ratio
                    // 0.6, so 120 gold.
                    float ratio = (float)m_hitCount / tblBase.atkCount;
                    int goldCount = (int)(ratio * tblBase.goldCount);
                    if (goldCount >= tblBase.goldCount)
                    {
                        goldCount = tblBase.goldCount;
                    }

                    // At guide step 0 the amount is replaced by the Param of constant-config entry
                    // 23.
                    if (SingletonManager<UserMgr>.instance.GuideStep == 0)
                    {
                        goldCount = System.Convert.ToInt32(Singleton<ConstConfigBaseManager>.instance.Find(23, -1, -1, -1).Param);
                    }

                    SingletonWindow<BattleWindow>.instance.ExitDyingState(false);
                    Singleton<SceneManager>.instance.Emptymono.StartCoroutine(DelayToGenGlod(goldCount));
                }
                else
                {
                    Singleton<SceneManager>.instance.ExitDyingState();
                    SingletonWindow<BattleWindow>.instance.ExitDyingState(true);
                    Singleton<SceneManager>.instance.MonsterRelife(tblBase.relifeHealth);
                }
            }
        }
    }

    /// <summary>
    /// Plays ten death effects 0.2 s apart, at random offsets of -60 to 59 units around the
    /// monster's hit point. On the eighth pass it offers the Iron pickup and spawns the gold. After
    /// the last pass it fires the gold-pick guide event if the monster's ID equals constant-config
    /// entry 20.
    /// </summary>
    IEnumerator DelayToGenGlod(int count)
    {
        Main.AudioManager.Play(SoundID.MonsterDeadExploreSound);
        for (int i = 0; i < 10; i++)
        {
            Singleton<EffectManager>.instance.playEffect(tblBase.DeadEffect, Singleton<SceneManager>.instance.Monster.HitEffectPoint + new Vector3(UnityEngine.Random.Range(-60, 60), UnityEngine.Random.Range(-60, 60), 0), true);
            if (i == 7)
            {
                Singleton<FloatItemManager>.instance.Float(FloatItemID.Iron);

                Singleton<GoldManager>.instance.GenMonsterDeathGold(Singleton<SceneManager>.instance.Monster.m_trans.position, count);
            }
            yield return new WaitForSeconds(0.2f);
        }
        //新手教程。这是特殊情况
        if (Singleton<SceneManager>.instance.Monster.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfigType.BossID, -1, -1, -1).Param)
        {
            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnPickGoldGuide);
        }
    }

    /// <summary>
    /// 进入dying状态
    /// </summary>
    public void InitDyingState()
    {
        isOver = false;

        RoleSoundBase tbl = Singleton<RoleSoundBaseManager>.instance.Find(Singleton<MonsterManager>.instance.GetDyingBossID(), -1, -1, -1);
        // Without a sound row, the sound fields keep whatever values they held from the previous
        // monster.
        if (tbl != null)
        {
            sliderHitSound = tbl.SliderHit;
            screamSound = tbl.Scream;
        }
        else
        {
            Util.LogError("rolesound {0} dont have sliderHitSound ", Singleton<MonsterManager>.instance.GetDyingBossID());
        }

        // Looked up by the scene monster's ID, while the sounds above use MonsterManager's dying
        // boss ID.
        tblBase = Singleton<MonsterDyingBaseManager>.instance.Find(Singleton<SceneManager>.instance.Monster.ID, -1, -1, -1);
        SingletonWindow<BattleWindow>.instance.DoDyingState(tblBase.atkCount, tblBase.lastTime);
        m_leftTime = tblBase.lastTime;
        m_hitCount = 0;
        SingletonWindow<BattleWindow>.instance.SetLeftTimeFormat(m_leftTime, tblBase.lastTime);
        SingletonWindow<BattleWindow>.instance.SetHitCountFormat(m_hitCount);


        //bgm静音
        Main.AudioManager.StopBgm();

        //警报音效
        Main.AudioManager.Play(SoundID.BattleDyingBGM, false);

        //播放dylinging的音乐
        Main.AudioManager.Play(SoundID.DyingElectricitySound, true);


    }

    public void HitMonster()
    {
        m_hitCount++;

        Main.AudioManager.Play(sliderHitSound);

        if (!isPlayScream)
        {
            // With several screams, a different one from last time is drawn. For example, with 3
            // clips and previous index 1, the loop rerolls until it gets 0 or 2.
            if (screamSound.Count > 1)
            {
                int backup = m_screamIdx;
                while (backup == m_screamIdx)
                {
                    backup = UnityEngine.Random.Range(0, screamSound.Count);
                }
                m_screamIdx = backup;
                Main.AudioManager.Play(screamSound[backup], false, () =>
                {
                    isPlayScream = false;
                });
            }
            else
            {
                Main.AudioManager.Play(screamSound[0], false, () =>
                {
                    isPlayScream = false;
                });
            }
            // Set after starting playback. The callback passed above clears it when the clip ends.
            isPlayScream = true;
        }

        SingletonWindow<BattleWindow>.instance.SetHitCountFormat(m_hitCount);
        Singleton<SceneManager>.instance.MonsterGetHit();
        // At most three hit effects of this ID may be in use at once, counted by EffectManager.
        if (tblBase.HitEffect != 0 && Singleton<EffectManager>.instance.GetUsingEffectCount(tblBase.HitEffect) < 3)
        {
            Singleton<EffectManager>.instance.playEffect(tblBase.HitEffect, Singleton<SceneManager>.instance.Monster.HitEffectPoint);
        }
        // Reaching atkCount makes the ratio at least 1, so the cap gives exactly goldCount unless
        // the guide override applies.
        if (m_hitCount >= tblBase.atkCount)
        {
            isOver = true;

            Singleton<SceneManager>.instance.Monster.PlayAction("Death", true);
            Singleton<SceneManager>.instance.Monster.DeathSound();

            float ratio = (float)m_hitCount / tblBase.atkCount;
            int goldCount = (int)(ratio * tblBase.goldCount);
            if (goldCount >= tblBase.goldCount)
            {
                goldCount = tblBase.goldCount;
            }

            if (SingletonManager<UserMgr>.instance.GuideStep == 0)
            {
                goldCount = System.Convert.ToInt32(Singleton<ConstConfigBaseManager>.instance.Find(23, -1, -1, -1).Param);
            }

            SingletonWindow<BattleWindow>.instance.ExitDyingState(false);
            Singleton<SceneManager>.instance.Emptymono.StartCoroutine(DelayToGenGlod(goldCount));
        }
    }
}
