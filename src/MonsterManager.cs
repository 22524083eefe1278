/*
 * Holds the HP and stage tables for one scene's boss and helper monsters, built from
 * MonsterStateBaseManager rows by LoadScene. Main stages are keyed by StateID from 1 upward; each
 * stage is a list of alternative rows, and one of them is chosen at random when the stage starts.
 * StateID 0 rows are helper monsters keyed by bossID, split into cooperate and other tables.
 * Damage and CooperateDamage reduce a per-stage or per-monster SceneHp and also a shared total,
 * curHp, which SetMonsterHp sends to the battle window. Monster reads the stage and action indexes
 * from here and calls SwicthState, Relife and CheckMonsterBothDead as the fight goes on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Current and maximum HP for one stage or helper monster; the damage methods clamp curHp at 0.
/// </summary>
public class SceneHp
{
    public int curHp;
    public int maxHp;
    public SceneHp(int cur, int max)
    {
        curHp = cur;
        maxHp = max;
    }
}

public class MonsterManager : Singleton<MonsterManager>
{
    /// <summary>
    /// StateID to the alternative rows for that stage; m_curActionIndex chooses among them.
    /// </summary>
    public Dictionary<int, List<MonsterStateBase>> m_monsterStateList = new Dictionary<int, List<MonsterStateBase>>();
    public Dictionary<int, List<MonsterStateBase>> m_cooperateMonsterList = new Dictionary<int, List<MonsterStateBase>>();//关联性的怪
    public Dictionary<int, List<MonsterStateBase>> m_otherMonsterList = new Dictionary<int, List<MonsterStateBase>>();//治愈怪也放在这里

    public Dictionary<int, SceneHp> m_mainMonsterHp = new Dictionary<int, SceneHp>();//不能放DYING的怪物，只相应发送伤害的
    public Dictionary<int, SceneHp> m_cooprateMonsterHp = new Dictionary<int, SceneHp>();
    public Dictionary<int, SceneHp> m_otherMonsterHp = new Dictionary<int, SceneHp>();


    /// <summary>
    /// LoadScene sets this to 0 and the LoadNextMonster call at its end raises it to 1, so the
    /// first stage is always StateID 1.
    /// </summary>
    int m_curStateIndex = 1;
    int m_curActionIndex = 0;
    /// <summary>
    /// Filled only by LoadCooperaMonster; CheckMonsterBothDead walks this list.
    /// </summary>
    List<int> m_CooperateMonsterIDList = new List<int>();
    /// <summary>
    /// Total HP across all stages and cooperate monsters, or the union boss's HP, shown on the
    /// battle window's bar.
    /// </summary>
    public int maxHp = 0;
    public int curHp = 0;

    ///根据战斗模式和BOSS ID来获取怪物伙伴的HP受击倍率
    ///双BOSS争霸
    ///key = bossId 
    ///value = HP受击倍率列表
    public Dictionary<int, List<float>> m_monsterHpRate = new Dictionary<int, List<float>>();

    ///召唤
    ///key = bossId
    ///value = HP受击倍率
    public Dictionary<int, float> m_summonMonsterHpRate = new Dictionary<int, float>();

    public void LoadCooperaMonster(int Id)
    {
        m_CooperateMonsterIDList.Add(Id);
    }

    /// <summary>
    /// Resets all tables and counters, then sorts the scene's rows. Rows with a StateID are grouped
    /// into stages. In dungeon battles, each stage gets one SceneHp from its first row, and that
    /// row's health is added to maxHp. Rows with StateID 0 are grouped by boss ID and role type,
    /// and rows whose role cannot be found are skipped.
    /// </summary>
    public void LoadScene(int sceneId)
    {
        m_monsterStateList.Clear();
        m_cooperateMonsterList.Clear();
        m_otherMonsterList.Clear();
        m_mainMonsterHp.Clear();
        m_cooprateMonsterHp.Clear();
        m_otherMonsterHp.Clear();

        m_curStateIndex = 0;
        m_curActionIndex = 0;
        curHp = 0;
        maxHp = 0;
        for (int i = 0; i < Singleton<MonsterStateBaseManager>.instance.Size; i++)
        {
            MonsterStateBase monsterState = Singleton<MonsterStateBaseManager>.instance.Get(i);
            if (monsterState.SceneID == sceneId)
            {
                if (monsterState.StateID != 0)
                {
                    if (m_monsterStateList.ContainsKey(monsterState.StateID) == false)
                    {
                        m_monsterStateList.Add(monsterState.StateID, new List<MonsterStateBase>());   
                    }
                    m_monsterStateList[monsterState.StateID].Add(monsterState);

                    if (Singleton<SceneManager>.instance.BattleModel == BattleModel.Dungeon &&
                            m_mainMonsterHp.ContainsKey(monsterState.StateID) == false)
                    {
                        maxHp += monsterState.Health;
                        m_mainMonsterHp.Add(monsterState.StateID, new SceneHp(monsterState.Health, monsterState.Health));
                    }
                }
                else
                {
                    RoleBase rb = Singleton<RoleBaseManager>.instance.Find(monsterState.bossID);
                    if (rb == null)
                    {
                        Util.LogError("can't find roleBase:{0}", monsterState.bossID);
                        continue;
                    }

                    // Cooperation monsters go into both the cooperate and the other tables, and
                    // the health of each of their rows is added to maxHp. Heal monsters go only
                    // into the other table and do not count toward the total.
                    if (rb.RoleType == (int)RoleType.Cooperation)
                    {
                        if (m_cooperateMonsterList.ContainsKey(monsterState.bossID) == false)
                        {
                            m_cooperateMonsterList.Add(monsterState.bossID, new List<MonsterStateBase>());
                        }
                        if (m_cooprateMonsterHp.ContainsKey(monsterState.bossID) == false)
                        {
                            m_cooprateMonsterHp.Add(monsterState.bossID, new SceneHp(monsterState.Health, monsterState.Health));
                        }
                        m_cooperateMonsterList[monsterState.bossID].Add(monsterState);
                    }
                    if (rb.RoleType == (int)RoleType.RoleType_HealMonster || rb.RoleType == (int)RoleType.Cooperation)
                    {
                        if (m_otherMonsterList.ContainsKey(monsterState.bossID) == false)
                        {
                            m_otherMonsterList.Add(monsterState.bossID, new List<MonsterStateBase>());
                        }
                        m_otherMonsterList[monsterState.bossID].Add(monsterState);
                        if (m_otherMonsterHp.ContainsKey(monsterState.bossID) == false)
                        {
                            m_otherMonsterHp.Add(monsterState.bossID, new SceneHp(monsterState.Health, monsterState.Health));
                        }

                        if (rb.RoleType == (int)RoleType.Cooperation)
                        {
                            maxHp += monsterState.Health;
                        }
                    }
                }
            }
           
        }
        // Union modes take the total from UnionMgr and register it as stage 1, so a damaged union
        // boss starts partly hurt. Other modes start at full maxHp.
        switch (Singleton<SceneManager>.instance.BattleModel)
        {
            case BattleModel.UnionBoss:
                maxHp = SingletonManager<UnionMgr>.instance.GetCurUnionBoss().Hp;
                curHp = SingletonManager<UnionMgr>.instance.GetCurUnionBoss().CurrentHp;
                m_mainMonsterHp.Add(1, new SceneHp(curHp, maxHp));
                break;
            case BattleModel.UnionFight:
                maxHp = SingletonManager<UnionMgr>.instance.GetCurUnionFightBoss().Hp;
                curHp = SingletonManager<UnionMgr>.instance.GetCurUnionFightBoss().CurrentHp;
                m_mainMonsterHp.Add(1, new SceneHp(curHp, maxHp));
                break;
            default:
                curHp = maxHp;
                break;
        }
        LoadNextMonster();
        SetMonsterHp();
    }

    /// <summary>
    /// Advances to the next stage and picks a random row when the stage has several. A role is
    /// loaded for stage 1, and for a later stage only when its first row's boss differs from the
    /// previous stage's, so the same boss carries on across its stages. The next StateID key must
    /// exist, because the lookup is direct.
    /// </summary>
    public void LoadNextMonster()
    {
        m_curStateIndex++;
        m_curActionIndex = 0;

        if (m_monsterStateList[m_curStateIndex].Count > 1)
        {
            m_curActionIndex = UnityEngine.Random.Range(0, m_monsterStateList[m_curStateIndex].Count);
        }

        if (m_curStateIndex == 1)
        {
            Singleton<SceneManager>.instance.LoadRole(m_monsterStateList[m_curStateIndex][m_curActionIndex].bossID);
        }
        else
        {
            if (m_monsterStateList[m_curStateIndex][0].bossID != m_monsterStateList[m_curStateIndex - 1][0].bossID)
            {
                Singleton<SceneManager>.instance.LoadRole(m_monsterStateList[m_curStateIndex][m_curActionIndex].bossID);
            }
        }

        SetMonsterHp();
    }

    public SceneHp GetCurMonsterHp()
    {
        return m_mainMonsterHp[m_curStateIndex];
    }

    public int GetCurStateIndex()
    {
        return m_curStateIndex;
    }

    public int GetCurActionIndex()
    {
        return m_curActionIndex;
    }

    /// <summary>
    /// Born position of the chosen row for the current stage, read from its first two BornPos
    /// values.
    /// </summary>
    public Vector2 GetCurStateBornPos()
    {
        return new Vector2(m_monsterStateList[m_curStateIndex][m_curActionIndex].BornPos[0], m_monsterStateList[m_curStateIndex][m_curActionIndex].BornPos[1]);
    }

    /// <summary>
    /// The cooperate table is checked before the other table, and the first row's position is used;
    /// an unknown boss ID gives the origin.
    /// </summary>
    public Vector2 GetMonsterBornPos(int bossId)
    {
        if(m_cooperateMonsterList.ContainsKey(bossId))
        {
            return new Vector2(m_cooperateMonsterList[bossId][0].BornPos[0], m_cooperateMonsterList[bossId][0].BornPos[1]);
        }
        if (m_otherMonsterList.ContainsKey(bossId))
        {
            return new Vector2(m_otherMonsterList[bossId][0].BornPos[0], m_otherMonsterList[bossId][0].BornPos[1]);
        }
        return Vector2.zero;
    }

    /// <summary>
    /// The current action index is used for whichever stage is asked for, so it only matches
    /// another stage after LoadNextMonster has chosen that stage's row.
    /// </summary>
    public MonsterStateBase GetCurMonsterState(int stateIdx)
    {
        if (m_monsterStateList.ContainsKey(stateIdx) == false)
        {
            return null;
        }
        return m_monsterStateList[stateIdx][m_curActionIndex];
    }


    /// <summary>
    /// The total only drops by what the stage actually loses. Example: the stage has 30 HP and
    /// takes 50, so it goes to -20, the total drops by 50 + (-20) = 30, and the stage is clamped to
    /// 0. The return value is the stage's remaining HP, or 0 when no main HP is registered.
    /// </summary>
    public int Damage(int value)
    {
        if (m_mainMonsterHp.Count > 0)
        {
            m_mainMonsterHp[m_curStateIndex].curHp -= value;
            if (m_mainMonsterHp[m_curStateIndex].curHp <= 0)
            {
                curHp -= value + m_mainMonsterHp[m_curStateIndex].curHp;
                m_mainMonsterHp[m_curStateIndex].curHp = 0;
            }
            else
            {
                curHp -= value;
            }


            SetMonsterHp();
            return m_mainMonsterHp[m_curStateIndex].curHp;
        }   
        return 0;
    }

    /// <summary>
    /// Same clamping as Damage, applied to one cooperate monster; an unknown ID changes nothing and
    /// returns 0.
    /// </summary>
    public int CooperateDamage(int boosId, int value)
    {
        if (m_cooprateMonsterHp.ContainsKey(boosId))
        {
            m_cooprateMonsterHp[boosId].curHp -= value;
            if (m_cooprateMonsterHp[boosId].curHp <= 0)
            {
                curHp -= value + m_cooprateMonsterHp[boosId].curHp;
                m_cooprateMonsterHp[boosId].curHp = 0;
            }
            else
            {
                curHp -= value;
            }
            SetMonsterHp();
            return m_cooprateMonsterHp[boosId].curHp;
        }
        return 0;
    }

    public void SwicthState()
    {
        LoadNextMonster();
    }

    /// <summary>
    /// Keys are collected first and removed after the loop, because removing from a Dictionary
    /// while enumerating it throws InvalidOperationException.
    /// </summary>
    public void KillDeadCoopretaMonster()//关联怪中其他死掉的怪
    {
        List<int> deathList = new List<int>();
        foreach (var item in m_cooprateMonsterHp)
        {
            if (item.Value.curHp <= 0)
            {
                Singleton<SceneManager>.instance.Destory(item.Key);
                deathList.Add(item.Key);
            }
        }
        for (int i = 0; i < deathList.Count; i++)
        {
            m_cooprateMonsterHp.Remove(deathList[i]);
            m_cooperateMonsterList.Remove(deathList[i]);
        }
    }
    
    public void SetMonsterHp()
    {
        SingletonWindow<BattleWindow>.instance.SetMonsterHP(curHp, maxHp);
    }

    /// <summary>
    /// Starts the boss's dying phase: a bomb sound plays, the hero's bomb pauses, bullets close,
    /// and SceneManager enters its pre-dying state.
    /// </summary>
    public void EnterDyingState()
    {
        Main.AudioManager.Play((int)SoundType.Sound_bomb);
        Singleton<SceneManager>.instance.Hero.m_bomb.Pause();
        Singleton<BulletManager>.instance.Close();        
        
        Singleton<SceneManager>.instance.PreDyingState();
    }

    /// <summary>
    /// Moves to the stage whose key equals the number of stages, which is the last one when
    /// StateIDs run 1..N. A row is picked at random again, and both the stage HP and the total are
    /// set to health, so the bar shows that stage alone.
    /// </summary>
    public void Relife(int health)
    {
        m_curStateIndex = m_monsterStateList.Count;
        m_curActionIndex = 0;
        if (m_monsterStateList[m_curStateIndex].Count > 1)
        {
            m_curActionIndex = UnityEngine.Random.Range(0, m_monsterStateList[m_curStateIndex].Count);
        }
        curHp = health;
        m_mainMonsterHp[m_curStateIndex].curHp = health;
        SetMonsterHp();
    }

    /// <summary>
    /// Boss ID of the first row of the current stage, or 0 when there is no such stage.
    /// </summary>
    public int GetDyingBossID()
    {
        if (m_monsterStateList.ContainsKey(m_curStateIndex))
        {
            return m_monsterStateList[m_curStateIndex][0].bossID;
        }
        return 0;
    }

    public void CooperateMonsterRelife(int health)
    {
    }

    /// <summary>
    /// Each call may pick a different row when a monster has several; an unknown ID gives null.
    /// </summary>
    public MonsterStateBase GetCooperateMonsterState(int monsterID)
    {
        int index = 0;
        if (m_cooperateMonsterList.ContainsKey(monsterID))
        {
            if (m_cooperateMonsterList[monsterID].Count > 1)
            {
                index = UnityEngine.Random.Range(0, m_cooperateMonsterList[monsterID].Count);
            }
            return m_cooperateMonsterList[monsterID][index];
        }
        return null;
    }

    public MonsterStateBase GetOtherMonsterState(int monsterID)
    {
        int index = 0;
        if (m_otherMonsterList.ContainsKey(monsterID))
        {
            if (m_otherMonsterList[monsterID].Count > 1)
            {
                index = UnityEngine.Random.Range(0, m_otherMonsterList[monsterID].Count);
            }
            return m_otherMonsterList[monsterID][index]; 
        }
        return null;
    }

    /// <summary>
    /// True only when the current main stage is at zero HP and each registered cooperate ID still
    /// in the cooperate table is also at zero; IDs removed by KillDeadCoopretaMonster are skipped.
    /// </summary>
    public bool CheckMonsterBothDead()
    {
        if (GetCurMonsterHp().curHp > 0)
        {
            return false;
        }
        for (int i = 0; i < m_CooperateMonsterIDList.Count; i++)
        {
            if (m_cooperateMonsterList.ContainsKey(m_CooperateMonsterIDList[i]))
            {
                if (m_cooprateMonsterHp[m_CooperateMonsterIDList[i]].curHp > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int GetOtherMonsterHp(int monsterId)
    {
        if (m_otherMonsterHp.ContainsKey(monsterId))
        {
            return m_otherMonsterHp[monsterId].curHp;
        }
        return 0;
    }

    /// <summary>
    /// Living cooperate monsters minus one, so two alive gives 1 and none alive gives -1.
    /// </summary>
    public int GetCurCooperateMonsterHpIndex()
    {
        int i = 0;
        foreach (var item in m_cooprateMonsterHp)
        {
            if (item.Value.curHp > 0)
            {
                i++;
            }
        }
        return i - 1;
    }

    /// <summary>
    /// Picks a target that is on screen, trying the main monster first, then cooperate monsters in
    /// list order, then other monsters; null when none is visible.
    /// </summary>
    public Character FindTraceTarget()
    {
        if (SceneManager.CheckCharacterOnScreen(Singleton<SceneManager>.instance.Monster))
        {
            return Singleton<SceneManager>.instance.Monster;
        }

        var cooprateMonsters = Singleton<SceneManager>.instance.GetCooprateMonsterList();
        for (int i = 0; i < cooprateMonsters.Count; ++i)
        {
            if (SceneManager.CheckCharacterOnScreen(cooprateMonsters[i]))
            {
                return cooprateMonsters[i];
            }
        }

        var otherMonsters = Singleton<SceneManager>.instance.GetOtherMonsterList();
        for (int i = 0; i < otherMonsters.Count; ++i)
        {
            if (SceneManager.CheckCharacterOnScreen(otherMonsters[i]))
            {
                return otherMonsters[i];
            }
        }

        return null;
    }
}
