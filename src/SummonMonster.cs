/*
 * A monster whose behaviour is a chain of skills read from its monsterBase record: an entry list,
 * a repeating main list, a back list after death and a dying list. DoAction starts a chain from
 * the current state. SkillDone, called when a skill ends, casts the next skill in the same list or
 * moves on at the end of it. Damage is ignored while the entry or back chain runs. Lethal damage
 * stops running skills and switches to the back chain, and the end of that chain destroys the
 * monster.
 */
using System;
using System.Collections;
using UnityEngine;

public class SummonMonster : Monster
{
    /// <summary>
    /// Optional hook run during OnInit after monsterBase is loaded and before hp and state are set.
    /// </summary>
    public System.Action<SummonMonster> OnInitFunc;
    public SummonMonster()
    {
    }
    public override void OnInit()
    {
        base.OnInit();
        monsterBase = Singleton<MonsterManager>.instance.GetOtherMonsterState(ID);
        if (OnInitFunc != null)
        {
            OnInitFunc(this);
        }
        m_hp = Singleton<MonsterManager>.instance.GetOtherMonsterHp(ID);
        state = State.StatePreState;
        DoAction();
    }

    public override void OnLoad(UnityEngine.Object[] objs)
    {
        base.OnLoad(objs);
        // Reads monsterBase, so monsterBase must already be loaded when OnLoad runs; BornPos holds
        // x at index 0 and y at index 1.
        m_trans.localPosition = new Vector2(monsterBase.BornPos[0], monsterBase.BornPos[1]);
    }

    public override void Damage(int value, DamageType type = DamageType.Bullet, bool isShine = true)
    {
        if (state == State.StatePreState || state == State.StateCastingPreSkill)
        {
            return;
        }

        if (state == State.StateSuffixState)
        {
            return;
        }

        // Health is clamped at zero. For example, 5 hp hit for 8 ends at 0 and takes the death
        // branch below.
        m_hp -= value;
        if (m_hp <= 0)
        {
            m_hp = 0;
        }

        if (m_hp > 0)
        {
            if (isShine)
            {
                SkeletonBlendMode(Spine.BlendMode.Additive);
                emptymono.StartCoroutine(SkeletonTintBack());
            }
            if (m_soundData.Damage != 0)
            {
                Main.AudioManager.Play(m_soundData.Damage, false);
            }
        }
        else
        {
            state = State.StateSuffixState;
            // Running skills are stopped and bullets are told of the death before the back chain
            // starts, so the main chain cannot go on alongside it.
            Singleton<SkillManager>.instance.KillSkill(this);
            Singleton<BulletManager>.instance.OnCharacterDead(this);
            if (monsterBase.BackSkillIDList.Count > 0)
            {
                state = State.StateSuffixState;
                // The last back skill's SkillDone destroys the monster; with no back skills, Dead
                // runs at once.
                Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[0], this, true);
            }
            else
            {
                Dead();
            }
        }

    }

    public override void Dead()
    {
        Singleton<SceneMgr>.instance.GenMonsterGold(m_gameObject);
        isAlive = false;
        base.Dead();
    }


    public override void DoAction()
    {
        if (roleBase == null)
        {
            return;
        }

        isAlive = true;
        if (monsterBase != null)
        {
            rushDamage = monsterBase.RushDamage;
            // Only the pre and idle states start skills; other states leave the chain as it is.
            switch (state)
            {
                case State.StatePreState:
                    // With entry skills the monster enters StateCastingPreSkill and casts the
                    // first one; without them it goes straight to idle and the first main skill.
                    if (monsterBase.PreSkillIDList.Count > 0)
                    {
                        state = State.StateCastingPreSkill;
                        Singleton<SkillManager>.instance.CastSkill(monsterBase.PreSkillIDList[0], this);
                    }
                    else
                    {
                        state = State.StateIdle;
                        if (monsterBase.SkillIDList.Count > 0)
                        {
                            Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[0], this);
                        }
                    }
                    break;

                // Recasting the first main skill is how the main list loops.
                case State.StateIdle:
                    if (monsterBase.SkillIDList.Count > 0)
                    {
                        Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[0], this);
                    }
                    break;
            }
        }
        else
        {
            Util.LogError("ID:{0} monsterBaseBase is null", ID);
        }
    }
    public override void Relife(int health)
    {
        m_hp = health;
        state = State.StatePreState;
        PlayAction("Idle", true);
        DoAction();
    }

    /// <summary>
    /// Skill IDs not in the list for the current state are ignored. IndexOf finds the first match,
    /// so a repeated ID continues from its first occurrence. For example, SkillIDList [10, 11, 12]
    /// casts 11 after 10, and after 12 calls DoAction, which casts 10 again.
    /// </summary>
    public override void SkillDone(int skillID)
    {
        if (state == State.StatePreDying)
        {
            if (monsterBase.DyingSkillList.Contains(skillID))
            {
                int index = monsterBase.DyingSkillList.IndexOf(skillID);
                if (index == monsterBase.DyingSkillList.Count - 1)
                {
                    // After the last dying skill the Dying animation loops and SceneManager is
                    // told the dying chain has ended.
                    PlayAction("Dying", true);
                    Singleton<SceneManager>.instance.OnDyingSkilDone();
                }
                else if (index != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.DyingSkillList[index + 1], this);
                }
            }
        }
        else if (state == State.StateCastingPreSkill)
        {
            if (monsterBase.PreSkillIDList.Contains(skillID))
            {
                int index = monsterBase.PreSkillIDList.IndexOf(skillID);
                if (index == monsterBase.PreSkillIDList.Count - 1)
                {
                    state = State.StateIdle;
                    DoAction();
                }
                else if (index != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.PreSkillIDList[index + 1], this);
                }
            }
        }
        else if (state == State.StateIdle)
        {
            if (monsterBase.SkillIDList.Contains(skillID))
            {
                int index = monsterBase.SkillIDList.IndexOf(skillID);
                if (index == monsterBase.SkillIDList.Count - 1)
                {
                    DoAction();
                }
                else if (index != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[index + 1], this);
                }
            }
        }
        else if (state == State.StateSuffixState)
        {
            if (monsterBase.BackSkillIDList.Contains(skillID))
            {
                int index = monsterBase.BackSkillIDList.IndexOf(skillID);
                if (index == monsterBase.BackSkillIDList.Count - 1)
                {
                    Singleton<SceneManager>.instance.Destory(this);
                    Singleton<SkillManager>.instance.OnCharaterDestory(this);
                }
                else if (index != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[index + 1], this);
                }
            }
        }
    }

    public override IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time);
        // After the animation time, a monster in the back state is destroyed. Otherwise it returns
        // to looping Idle only while the hp that MonsterManager reports as current is above zero;
        // this is not this monster's m_hp.
        if (state == State.StateSuffixState)
        {
            Singleton<SceneManager>.instance.Destory(this);
            Singleton<SkillManager>.instance.OnCharaterDestory(this);
        }
        else
        {
            if (Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp > 0)
            {
                PlayAction("Idle", true);
            }
        }
        yield break;
    }

}
