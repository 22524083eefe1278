/*
 * Runs a boss-type character through its skill script, using stage data held by MonsterManager.
 * OnInit and BeginFight put it in StatePreState and call DoAction, which casts the first pre-skill
 * or first regular skill; SkillDone takes each finished skill ID and casts the next one in the
 * list for the current state, or moves to the next state. Damage is applied to MonsterManager's HP
 * for the current stage. At zero HP the back skills play and then SwitchState loads the next stage
 * or calls EnterDyingState, and DoDyingSkill and Relife later run or undo the dying phase.
 * MonsterFloatBlood is a small floating HP bar that hides itself after a second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine;


public class Monster : Character
{
    /// <summary>
    /// Copied from the current stage's RushDamage each time DoAction runs with a stage row, and
    /// read through RushDamage.
    /// </summary>
    protected int rushDamage = 0;
    /// <summary>
    /// Only sized in OnInit for dying-type monsters; EnterDyingState enables it and ExitDyingStte
    /// disables it again, so both expect it to be assigned.
    /// </summary>
    public BoxCollider2D dyingCollider;
    public Vector3 bornPos;
    public bool isAlive = false;


    /// <summary>
    /// Local copies of MonsterManager's stage and action indexes, taken in OnInit and when
    /// SwitchState keeps this monster; SwitchState looks ahead with m_curStateIndex + 1, so this
    /// copy must match the manager's index before that call.
    /// </summary>
    int m_curStateIndex;
    int m_curActionIndex;
    /// <summary>
    /// Stage row whose PreSkillIDList, SkillIDList, BackSkillIDList and DyingSkillList drive
    /// DoAction, SkillDone, Damage and DoDyingSkill.
    /// </summary>
    public MonsterStateBase monsterBase;

    public MonsterFloatBlood m_blood;

    public List<TwinMonster> twinMonster = new List<TwinMonster>();   


    public int RushDamage { get { return rushDamage; } }
    public Vector3 HitEffectPoint
    {
        get
        {
            // Local position plus the dying collider's offset plus a random jitter; the int
            // overload of Random.Range excludes its upper bound, so each axis moves by -50 to 49
            // units.
            return this.m_trans.transform.localPosition+new Vector3(dyingCollider.offset.x,dyingCollider.offset.y,0)+new Vector3(UnityEngine.Random.Range(-50,50),UnityEngine.Random.Range(-50,50),0);
        }
    }



    public override void OnInit()
    {
        m_charaterID = ID;
        base.OnInit();
        // A Rigidbody2D with zero gravity and zero starting velocity, so the monster stays
        // wherever its position is set.
        Rigidbody2D rigidbody = this.m_gameObject.AddComponent<Rigidbody2D>();
        rigidbody.gravityScale = 0;
        rigidbody.velocity = Vector2.zero;

        if (roleBase.RoleType == (int)RoleType.RoleType_MonsterDying)
        {
            // A dying-type monster with no MonsterDyingBase row returns here, before state, HP and
            // monsterBase are set.
            if (Singleton<MonsterDyingBaseManager>.instance.Find(ID) == null)
            {
                Util.LogError("MonsterDying can't find ID:{0}", ID);
                return;
            }

            float dyingColliderSize = Singleton<MonsterDyingBaseManager>.instance.Find(ID).colliderSize;
            dyingCollider = m_gameObject.GetComponent<BoxCollider2D>();
            dyingCollider.size = new Vector2(dyingColliderSize, dyingColliderSize);

            Main.AudioManager.Play(m_soundData.Enter);
        }

        state = State.StatePreState;
        isAlive = true;
        // Stage, action and HP come from MonsterManager, whose LoadScene/LoadNextMonster must
        // already have set the current stage; GetCurMonsterHp looks up the current stage key
        // directly.
        m_curStateIndex = Singleton<MonsterManager>.instance.GetCurStateIndex();
        m_curActionIndex = Singleton<MonsterManager>.instance.GetCurActionIndex();
        m_hp = Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp;
        monsterBase = Singleton<MonsterManager>.instance.GetCurMonsterState(m_curStateIndex);
        if (monsterBase == null)
        {
            Util.LogError("{0} monsterBase is null");
            return;
        }
        // A dying-type monster that appears in a later stage starts acting at once; in stage 1
        // DoAction is left to BeginFight.
        if (m_curStateIndex != 1 && roleBase.RoleType == (int)RoleType.RoleType_MonsterDying)
        {
            DoAction();
        }    
    }

    /// <summary>
    /// Starts a skill chain by casting only the first ID of a list; SkillDone casts the rest. In
    /// StatePreState it casts the first pre-skill and moves to StateCastingPreSkill, or, with no
    /// pre-skills, moves to StateIdle and casts the first regular skill. In StateIdle it casts the
    /// first regular skill again. Other states cast nothing. If this monster's ID equals the BossID
    /// config value, the UI is also told about each skill it starts.
    /// </summary>
    public virtual void DoAction()
    {
        MonsterStateBase curMonsterBase = Singleton<MonsterManager>.instance.GetCurMonsterState(m_curStateIndex);
        if (monsterBase != null)
        {
            rushDamage = monsterBase.RushDamage;

            int skillId = 0;
            switch (state)
            {
                case State.StatePreState:
                    if (monsterBase.PreSkillIDList.Count > 0)
                    {
                        skillId = monsterBase.PreSkillIDList[0];
                        state = State.StateCastingPreSkill;
                        Util.LogForSkill("Casting PreSkill:{0}", skillId);

                        if (this.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfigType.BossID).Param)
                        {
                            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBossSkillGuide, skillId);
                        }

                        Singleton<SkillManager>.instance.CastSkill(skillId, this, true, null, SkillType.CharacterSkill);
                    }
                    else
                    {
                        // The state becomes idle even when SkillIDList is empty, so a stage with
                        // no skills simply waits.
                        state = State.StateIdle;
                        if (monsterBase.SkillIDList.Count > 0)
                        {
                            skillId = monsterBase.SkillIDList[0];
                            Util.LogForSkill("Casting Skill:{0}", skillId);

                            if (this.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfigType.BossID).Param)
                            {
                                Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBossSkillGuide, skillId);
                            }

                            Singleton<SkillManager>.instance.CastSkill(skillId, this, true, null, SkillType.CharacterSkill);
                        }
                    }
                    break;
                case State.StateIdle:
                    if (monsterBase.SkillIDList.Count > 0)
                    {
                        skillId = monsterBase.SkillIDList[0];
                        Util.LogForSkill("Casting Skill:{0}", skillId);

                        if (this.ID == Singleton<ConstConfigBaseManager>.instance.Find((int)ConstConfigType.BossID).Param)
                        {
                            Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBossSkillGuide, skillId);
                        }

                        Singleton<SkillManager>.instance.CastSkill(skillId, this, true, null, SkillType.CharacterSkill);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            Util.LogError("MonsterStateBase is null,ID:{0} state:{1}", ID,m_curStateIndex);
        }
    }

    /// <summary>
    /// Continues the chain that the current state is running, using the finished ID's position in
    /// that list. Example with SkillIDList [10, 11, 12] in StateIdle: finishing 10 casts 11, and
    /// finishing 12 calls DoAction, which casts 10 again, so the regular skills loop. IDs not in
    /// the list are ignored, and IndexOf finds the first copy of a repeated ID.
    /// </summary>
    public virtual void SkillDone(int skillID)
    {
        if (state == State.StatePreDying)
        {
            if (monsterBase.DyingSkillList.Contains(skillID))
            {
                int i = monsterBase.DyingSkillList.IndexOf(skillID);
                // The last dying skill ends the chain: the Dying animation plays and SceneManager
                // is told that the dying skills are done.
                if (i == monsterBase.DyingSkillList.Count - 1)
                {
                    PlayAction("Dying");
                    Singleton<SceneManager>.instance.OnDyingSkilDone();
                }
                else if (i != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.DyingSkillList[i + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
        }
        else if (state == State.StateCastingPreSkill)
        {
            if (monsterBase.PreSkillIDList.Contains(skillID))
            {
                int i = monsterBase.PreSkillIDList.IndexOf(skillID);
                if (i == monsterBase.PreSkillIDList.Count - 1)
                {
                    // The pre-skill chain finished, so DoAction in StateIdle starts the regular
                    // skill loop.
                    state = State.StateIdle;
                    DoAction();
                }
                else if (i != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.PreSkillIDList[i + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
        }
        else if (state == State.StateIdle)
        {
            if (monsterBase.SkillIDList.Contains(skillID))
            {
                int i = monsterBase.SkillIDList.IndexOf(skillID);
                if (i == monsterBase.SkillIDList.Count - 1)
                {
                    DoAction();
                }
                else if (i != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[i + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
        }
        else if (state == State.StateSuffixState)
        {
            if (monsterBase.BackSkillIDList.Contains(skillID))
            {
                int i = monsterBase.BackSkillIDList.IndexOf(skillID);
                if (i == monsterBase.BackSkillIDList.Count - 1)
                {
                    // After the last back skill nothing happens until the main stage and every
                    // registered cooperate monster are at zero HP.
                    if (Singleton<MonsterManager>.instance.CheckMonsterBothDead() == false)
                    {
                        return;
                    }

                    // SwitchState is called on SceneManager's main monster, which may not be this
                    // one, and cooperate monsters already at zero HP are then destroyed.
                    Singleton<SceneManager>.instance.Monster.SwitchState();
                    Singleton<MonsterManager>.instance.KillDeadCoopretaMonster();

                }
                else if (i != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[i + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
        }
    }

    //切换状态
    public virtual void SwitchState()
    {
        // The stage only advances at zero HP once cooperate partners are also dead; with HP above
        // zero it advances straight away.
        bool isDead = Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp <= 0;
        if (isDead == true)
        {
            if (Singleton<MonsterManager>.instance.CheckMonsterBothDead() == false)
            {
                return;
            }
        }
        // If a next stage exists, MonsterManager advances and may load a new role. The next stage
        // belongs to a different boss ID, so this object is destroyed. With the same boss, this
        // object resets to StatePreState, takes the new indexes and stage row, and starts acting.
        // With no next stage it goes to EnterDyingState.
        if (Singleton<MonsterManager>.instance.m_monsterStateList.ContainsKey(m_curStateIndex + 1))
        {
            Singleton<MonsterManager>.instance.SwicthState();
            MonsterStateBase nextStateMonster = Singleton<MonsterManager>.instance.GetCurMonsterState(m_curStateIndex + 1);
            if (nextStateMonster.bossID != this.ID)
            {
                Singleton<SceneManager>.instance.Destory(this);
            }
            else
            {
                state = State.StatePreState;
                isAlive = true;
                m_curStateIndex = Singleton<MonsterManager>.instance.GetCurStateIndex();
                m_curActionIndex = Singleton<MonsterManager>.instance.GetCurActionIndex();
                monsterBase = Singleton<MonsterManager>.instance.GetCurMonsterState(m_curStateIndex);
                DoAction();
            }
        }
        else
        {
            EnterDyingState();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Hits are ignored while pre-skills are pending, while back skills play and during the dying
    /// skills. Otherwise HP is taken from MonsterManager's current stage, and m_hp mirrors what
    /// remains there.
    /// </summary>
    public override void Damage(int value, DamageType type = DamageType.Bullet,bool isShine = true)
    {
        if (state == State.StatePreState)
        {
            return;
        }

        if (state == State.StateSuffixState)
        {
            return;
        }

        if (state == State.StatePreDying)
        {
            return;
        }

        int remainHP = Singleton<MonsterManager>.instance.Damage(value);
        m_hp = remainHP;

        if (remainHP <= 0)
        {
            // At zero HP, SkillManager's state for this monster is changed and BulletManager is
            // told it is dead. Then the back-skill chain runs in StateSuffixState, whose last
            // skill leads to SwitchState, or SwitchState runs at once when there are no back
            // skills.
            Singleton<SkillManager>.instance.ChangeState(this);

            Singleton<BulletManager>.instance.OnCharacterDead(this);
           
            MonsterStateBase m = Singleton<MonsterManager>.instance.GetCurMonsterState(m_curStateIndex);
            if (m != null)
            {
                if (monsterBase.BackSkillIDList.Count > 0)
                {
                    state = State.StateSuffixState;
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[0], this, true, null, SkillType.CharacterSkill);
                }
                else
                {
                    SwitchState();
                }
            }
        }
        else
        {
            // A missing sound table is logged on each hit but does not stop the flash, and a
            // Damage sound ID of 0 means no sound.
            if (m_soundData == null)
            {
                Util.LogError("Monster:{0} soundData is null", ID);
            }
            if(m_soundData != null && m_soundData.Damage != 0)
            {
                Main.AudioManager.Play(m_soundData.Damage);
            }

            // Switches the skeleton to additive blending as a hit flash; SkeletonTintBack restores
            // normal blending 0.06 s later, and the coroutine runs on emptymono.
            if(isShine)
            {
                SkeletonBlendMode(BlendMode.Additive);
                emptymono.StartCoroutine(SkeletonTintBack());
            }    
        }
    }

    public IEnumerator SkeletonTintBack()
    {
        yield return new WaitForSeconds(0.06f);
        SkeletonBlendMode(BlendMode.Normal);
    }

    public void EnterDyingState()
    {
        // Summoned and twin monsters never enter this phase, and a monster already dying or dead
        // is not processed twice.
        if (this is SummonMonster || this is TwinMonster)
        {
            return;
        }

        if (state == State.StateDying)
            return;

        if (state == State.StateDead)
        {
            return;
        }

        // In union boss and union fight battles there is no dying phase: the Death animation
        // plays, the damage total is sent through UnionMgr, and the monster goes straight to
        // StateDead.
        if (Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionBoss)
        {
            PlayAction("Death");
            SingletonManager<UnionMgr>.instance.SendBossDamageValue();
            this.state = State.StateDead;
            return;
        }

        if(Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionFight)
        {
            PlayAction("Death");
            SingletonManager<UnionMgr>.instance.SendUnionFightDamageValue();
            this.state = State.StateDead;
            return;
        }
        
        // In other modes the monster becomes a dying target: MonsterManager starts the pre-dying
        // sequence, the dying collider is enabled and the tag changes to MONSTERDYING.
        PlayAction("Dying");
        state = State.StateDying;
        Singleton<MonsterManager>.instance.EnterDyingState();
        dyingCollider.enabled = true;
        m_gameObject.tag = SceneManager.MONSTERDYING;
    }

    /// <summary>
    /// Returns 1 when a dying-skill chain starts and 0 when it does not. It also returns 0 when the
    /// chain is already running, so repeated calls do not restart it. Summoned, cooperate and twin
    /// monsters start it only while m_hp is above zero; other monsters start it whenever
    /// DyingSkillList has entries. SkillDone continues the chain from the first ID.
    /// </summary>
    public virtual int DoDyingSkill()
    {
        if (state == State.StatePreDying)
        {
            return 0;
        }
        Singleton<SkillManager>.instance.ChangeState(this);
        if (monsterBase.DyingSkillList.Count > 0)
        {
            if (this is SummonMonster || this is CooperateMonster || this is TwinMonster)
            {
                if (m_hp > 0)
                {
                    state = State.StatePreDying;
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.DyingSkillList[0], this, true, null, SkillType.CharacterSkill);
                    return 1;
                }
                return 0;
            }
            else
            {
                state = State.StatePreDying;
                Singleton<SkillManager>.instance.CastSkill(monsterBase.DyingSkillList[0], this, true, null, SkillType.CharacterSkill);
                return 1;
            }

        }
        return 0;
    }

    /// <summary>
    /// Reverses what EnterDyingState changed on the collider and tag, so the monster is treated as
    /// a normal target again.
    /// </summary>
    public void ExitDyingStte()
    {
        dyingCollider.enabled = false;
        m_gameObject.tag = SceneManager.MONSTERTAG;
    }

    /// <summary>
    /// Brings the monster back in MonsterManager's last stage with the given HP, then restarts its
    /// script from StatePreState. The hero's bomb is reverted, and the Damage(0) call changes no HP
    /// but makes MonsterManager push the HP bar again.
    /// </summary>
    public virtual void Relife(int health)
    {
        Singleton<SkillManager>.instance.ChangeState(this);
        Singleton<SceneManager>.instance.Hero.m_bomb.Revert();

        ExitDyingStte();
        Singleton<MonsterManager>.instance.Relife(health);
        state = State.StatePreState;
        PlayAction("Idle");
        Singleton<MonsterManager>.instance.Damage(0);
        DoAction();
    }

    public override void OnLoad(UnityEngine.Object[] objs)
    {
        base.OnLoad(objs);
        // The spawn position comes from the current stage and action, so MonsterManager's indexes
        // must be set before loading finishes.
        m_trans.localPosition = Singleton<MonsterManager>.instance.GetCurStateBornPos();
    }


    public override void BeginFight()
    {
        base.BeginFight();
        isAlive = true;
        state = State.StatePreState;
        DoAction();
    }

    public override void Dead()
    {
        PlayAction("Death", false);
        isAlive = false;
        base.Dead();
    }

    public void DeathSound()
    {
        Main.AudioManager.Play(m_soundData.Death);
    } 

    /// <summary>
    /// After the action, a dying monster goes back to its Dying loop, and a living one goes back to
    /// Idle; at zero HP outside dying, the last pose is kept.
    /// </summary>
    public override IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time);
        if (state == State.StateDying)
        {
            PlayAction("Dying");
        }
        else
        {
            if (Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp > 0)
            {
                PlayAction("Idle");
            }
        }
    }
}

/// <summary>
/// A floating HP bar built from the "blood" prefab. Two images show the current HP layer and the
/// colour of the next one, and the bar is shown for one second after each hit.
/// </summary>
public class MonsterFloatBlood
{
    GameObject m_go;
    UnityEngine.UI.Image m_curBloodImg;
    UnityEngine.UI.Image m_nextBloodImg;

    /// <summary>
    /// Layer colours by index; Show uses index - 1 for the current image and index for the next
    /// one, and any index past the end uses the last colour.
    /// </summary>
    public List<Color> m_bloodCloor = new List<Color>{
        Color.blue,
        Color.green,
        Color.yellow,
        Color.red
    };

    public bool IsShow 
    {
        get 
        {
            if (m_go == null)
                return false;

            return m_go.activeSelf; 
        }
    }

    Timer m_timer;

    /// <summary>
    /// Loading is asynchronous, so until the callback runs m_go is null, Show does nothing and
    /// IsShow is false. The bar starts hidden, at the given offset under trans, and its canvas
    /// draws 7 orders above the battle window.
    /// </summary>
    public void Init(Transform trans,float offsetX,float offsetY)
    {
        Main.ResManager.LoadPrefab("blood", "blood", (objs) => {
            m_go = UnityEngine.Object.Instantiate(objs[0]) as GameObject;
            m_go.transform.SetParent(trans);
            m_go.transform.localPosition = new Vector3(offsetX, offsetY, 0);
            m_go.transform.localScale = Vector3.one;
            m_go.SetActive(false);

            m_curBloodImg = m_go.transform.Find("curBlood").GetComponent<UnityEngine.UI.Image>();
            m_nextBloodImg = m_go.transform.Find("nextBlood").GetComponent<UnityEngine.UI.Image>();

            var canvas = m_go.GetComponent<Canvas>();
            canvas.sortingOrder = SingletonWindow<BattleWindow>.instance.SortingOrder + 7;
            canvas.overrideSorting = true;
        });

    }


    /// <summary>
    /// Shows the bar with rate as the current image's fill (0 to 1). Example: Show(2, 0.4) fills
    /// the current image 40% in green and sets the next image to yellow, while Show(4, 0.4) shows
    /// red with a fully transparent next image. In the lower branch index must be at least 1.
    /// </summary>
    public void Show(int index,float rate)
    {
        if (m_go == null)
            return;
        m_go.SetActive(true);
        // Stopping the old timer before starting a new one means steady hits keep the bar visible,
        // and it hides one second after the last Show.
        if (m_timer != null)
        {
            m_timer.Stop();
        }

        if(index >= m_bloodCloor.Count)
        {
            Color nextColor = new Color(0, 0, 0, 0);
            m_nextBloodImg.color = nextColor;
            m_curBloodImg.color = m_bloodCloor[m_bloodCloor.Count - 1];
            m_curBloodImg.fillAmount = rate;

        }
        else
        {
            m_nextBloodImg.color = m_bloodCloor[index];
            m_curBloodImg.color = m_bloodCloor[index -1];
            m_curBloodImg.fillAmount = rate;
        }





        m_timer = new Timer(1f, 1, () => {
            if (m_go != null)
            {
                m_go.SetActive(false);
            }
        }, null);
        m_timer.Start();
    }

    /// <summary>
    /// Resets world rotation so the bar stays level when its parent rotates; it needs the prefab to
    /// be loaded.
    /// </summary>
    public void KeepDirection()
    {
        m_go.transform.eulerAngles = new Vector3(0, 0, 0);
    }
}
