/*
 * A monster bound to a master Monster. On init it adds itself to the master's twinMonster list and
 * either follows a bone of the master's Spine skeleton or stands at a born position from
 * MonsterManager. It runs its entry, main, back and dying skill lists through DoAction and
 * SkillDone, keyed by state. It takes no damage during its entry or back chains. It is destroyed
 * when the back chain ends or when OnPlayActionEnd runs in the back state.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 双胞胎
/// </summary>
public class TwinMonster : Monster
{
    /// <summary>
    /// Must be set before OnInit, which adds this twin to its list; Close removes it again.
    /// </summary>
    public Monster masterMonster;
    public string attachPoint;

    private Spine.Unity.BoneFollower boneFollower;
    public TwinMonster()
    {

    }
    public override void OnInit()
    {
        isAlive = true;
        base.OnInit();
        // A missing record is only logged here, and DoAction then logs again instead of casting.
        monsterBase = Singleton<MonsterManager>.instance.GetOtherMonsterState(ID);
        if (monsterBase == null)
        {
            Util.LogError("twinMonster can't find monsterBase:{0}", ID);
        }
        if (masterMonster.twinMonster == null)
        {
            masterMonster.twinMonster = new System.Collections.Generic.List<TwinMonster>();
        }
        masterMonster.twinMonster.Add(this);
        m_hp = Singleton<MonsterManager>.instance.GetOtherMonsterHp(ID);
        if (attachPoint != string.Empty)
        {
            // The BoneFollower makes this twin's skeleton object track the named bone of the
            // master's skeleton, including its local scale, so the twin moves with the master's
            // animation.
            boneFollower = m_skelGo.AddComponent<Spine.Unity.BoneFollower>();
            boneFollower.followLocalScale = true;
            boneFollower.skeletonRenderer = masterMonster.m_skelAnim;
            boneFollower.boneName = attachPoint;
        }
        else
        {
            m_trans.localPosition = Singleton<MonsterManager>.instance.GetMonsterBornPos(ID);
        }

        // state is not set here, so the chain that DoAction starts depends on the state the twin
        // already has.
        DoAction();
    }


    public override void DoAction()
    {
        if (monsterBase != null)
        {
            rushDamage = monsterBase.RushDamage;
            // The pre state casts the first entry skill, or, with none, goes idle and casts the
            // first main skill. Idle recasts the first main skill, which is how the main list
            // loops. Other states cast nothing.
            switch (state)
            {
                case State.StatePreState:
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

                case State.StateIdle:
                    if (monsterBase.SkillIDList.Count > 0)
                    {
                        Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[0], this);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            Util.LogError("ID:{0} monsterStateBase is null", ID);
        }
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

        // Health stops at zero, so 3 hp hit for 10 gives 0 and the death branch runs.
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
            // Skills are stopped and bullets notified first, so nothing from the main chain runs
            // during the back chain.
            Singleton<SkillManager>.instance.KillSkill(this);
            Singleton<BulletManager>.instance.OnCharacterDead(this);
            if (monsterBase.BackSkillIDList.Count > 0)
            {
                Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[0], this);
            }
            else
            {
                Dead();
            }
        }

    }
    public override void Dead()
    {
        // Dead only plays the non-looping Death animation and clears isAlive; removal from the
        // scene happens in OnPlayActionEnd while the state is the back state.
        PlayAction("Death", false);
        isAlive = false;
    }
    public override IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time);
        if (state == State.StateSuffixState)
        {
            Singleton<SceneManager>.instance.Destory(this);
            Singleton<SkillManager>.instance.OnCharaterDestory(this);
        }
        else
        {
            // Returning to Idle depends on the hp that MonsterManager reports as current, not on
            // this twin's m_hp.
            if (Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp > 0)
            {
                PlayAction("Idle", true);
            }
        }
        yield break;
    }
    public override void Relife(int health)
    {
        m_hp = health;
        state = State.StatePreState;
        PlayAction("Idle", true);
        DoAction();
    }
    /// <summary>
    /// Each branch finds the finished skill in the list for the current state and casts the next
    /// one, and IDs from another list are ignored. IndexOf uses the first match. For example, with
    /// PreSkillIDList [5, 6], finishing 5 casts 6, and finishing 6 switches to idle and starts the
    /// main loop.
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
                    // The last back skill destroys the twin and tells SkillManager it is gone.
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
    public override void Close()
    {
        // Leaving the master's list before base.Close keeps the master from holding a closed twin.
        masterMonster.twinMonster.Remove(this);
        base.Close();
    }
}
