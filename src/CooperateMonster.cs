/*
 * Runs one of a pair of cooperating bosses as a skill-driven state machine. OnInit places it at
 * its born position, and DoAction starts the entry chain. SkillDone then moves one skill at a time
 * through each list, from the entry list into the looping attack list. HP is kept in
 * MonsterManager: Damage reports each hit, and at 0 HP the boss starts its retreat chain or dies
 * at once. The scene's monster is switched only when both partners are dead.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 怪物类
/// </summary>
public class CooperateMonster : Monster
{
    public override void OnInit()
    {
        base.OnInit();
        monsterBase = Singleton<MonsterManager>.instance.GetCooperateMonsterState(ID);
        this.m_trans.localPosition = new Vector2(monsterBase.BornPos[0], monsterBase.BornPos[1]);
        m_charaterID = ID;
        state = State.StatePreState;
        isAlive = true;
        // HP comes from MonsterManager's record for this ID, not from monsterBase.
        m_hp = Singleton<MonsterManager>.instance.GetOtherMonsterHp(ID);
        DoAction();
    }

    public override void OnLoad(UnityEngine.Object[] objs)
    {
        base.OnLoad(objs);
        this.m_trans.localPosition = new Vector2(monsterBase.BornPos[0], monsterBase.BornPos[1]);
    }

    public override void DoAction()
    {
        if (monsterBase != null)
        {
            rushDamage = monsterBase.RushDamage;
            // Only the pre and idle states start anything. In every other state DoAction does
            // nothing.
            switch (state)
            {
                case State.StatePreState:
                    // With no entry skills, the boss goes straight to idle and casts the first
                    // attack skill.
                    if (monsterBase.PreSkillIDList.Count > 0)
                    {
                        state = State.StateCastingPreSkill;
                        Singleton<SkillManager>.instance.CastSkill(monsterBase.PreSkillIDList[0], this, true, null, SkillType.CharacterSkill);
                    }
                    else
                    {
                        state = State.StateIdle;
                        if (monsterBase.SkillIDList.Count > 0)
                            Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[0], this, true, null, SkillType.CharacterSkill);
                    }
                    break;

                case State.StateIdle:
                    if (monsterBase.SkillIDList.Count > 0)
                        Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[0], this, true, null, SkillType.CharacterSkill);
                    break;
            }
        }
        else
        {
            Util.LogError("ID:{0} monsterStateBase is null", ID);
        }
    }

    public override void Dead()
    {
        PlayAction("Death", false, 0);
        isAlive = false;
    }

    public override IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time);
        // Returns to Idle only while MonsterManager's current monster HP is above 0, not this
        // object's m_hp.
        if (Singleton<MonsterManager>.instance.GetCurMonsterHp().curHp > 0)
        {
            PlayAction("Idle", true, 0);
        }
    }

    public override void Relife(int health)
    {
        // Resetting to the pre state replays the entry skills from the start.
        state = State.StatePreState;
        PlayAction("Idle", true, 0);
        DoAction();
    }

    public override void SkillDone(int skillID)
    {
        // Every branch follows one rule. A skill that is not in the current phase's list is
        // ignored, the last skill ends the phase, and any other skill casts the next one. Example
        // with PreSkillIDList [a, b, c]: finishing a casts b, b casts c, and c switches to idle.
        // IndexOf finds the first match, so an ID listed twice always continues from its first
        // place.
        if (state == State.StatePreDying)   // DyingSkill -> Dying
        {
            if (monsterBase.DyingSkillList.Contains(skillID))
            {
                int nowIndex = monsterBase.DyingSkillList.IndexOf(skillID);
                if (nowIndex == monsterBase.DyingSkillList.Count - 1)
                {
                    // The Dying animation loops, and the scene is told the dying skills are over.
                    PlayAction("Dying", true, 0);
                    Singleton<SceneManager>.instance.OnDyingSkilDone();
                }
                else if (nowIndex != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.DyingSkillList[nowIndex + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
        }
        else if (state == State.StateCastingPreSkill)  // 怪物进场动作
        {
            if (monsterBase.PreSkillIDList.Contains(skillID))
            {
                int nowIndex = monsterBase.PreSkillIDList.IndexOf(skillID);
                if (nowIndex == monsterBase.PreSkillIDList.Count - 1)
                {
                    state = State.StateIdle;

                    DoAction();
                }
                else if (nowIndex != -1)
                {
                    Singleton<SkillManager>.instance.CastSkill(monsterBase.PreSkillIDList[nowIndex + 1], this, true, null, SkillType.CharacterSkill);
                }
            }
		}
		else if (state == State.StateIdle)       // 怪物正常攻击 重复播放技能
		{
			if (monsterBase.SkillIDList.Contains(skillID))
			{
				int nowIndex = monsterBase.SkillIDList.IndexOf(skillID);
				// After the last attack skill, DoAction in idle casts SkillIDList[0] again, so the
				// attack list repeats until the state changes.
				if (nowIndex == monsterBase.SkillIDList.Count - 1)
				{
					DoAction();
				}
				else if (nowIndex != -1)
				{
					Singleton<SkillManager>.instance.CastSkill(monsterBase.SkillIDList[nowIndex + 1], this, true, null, SkillType.CharacterSkill);
				}
			}
		}
		else if (state == State.StateSuffixState)
		{
			if (monsterBase.BackSkillIDList.Contains(skillID))
			{
				int nowIndex = monsterBase.BackSkillIDList.IndexOf(skillID);
				if (nowIndex == monsterBase.BackSkillIDList.Count - 1)
				{
					// Once the retreat chain ends, the boss is destroyed and the scene's monster
					// switched only if both partners are dead. Otherwise it is left as it is.
					if (Singleton<MonsterManager>.instance.CheckMonsterBothDead())
					{
						Singleton<SceneManager>.instance.Destory(this);
						Singleton<SkillManager>.instance.OnCharaterDestory(this);
						Singleton<SceneManager>.instance.Monster.SwitchState();
					}
				}
				else if (nowIndex != -1)
				{
					Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[nowIndex + 1], this, true, null, SkillType.CharacterSkill);
				}
			}
		}
    }

    public override void Damage(int value, DamageType type = DamageType.Bullet, bool isShine = true)
    {
        // No damage is taken before the entry chain starts or during retreat. The entry skills
        // themselves can still be hit.
        if (state == State.StatePreState)
        {
            return;
        }
        if (state == State.StateSuffixState)
        {
            return;
        }

        // MonsterManager applies the damage and returns the remaining HP, and m_hp copies that
        // value.
        int tempHp = Singleton<MonsterManager>.instance.CooperateDamage(ID, value);
        m_hp = tempHp;
        if (tempHp <= 0)        // 全死死亡动画 都死亡之后 播放
        {
            // On death, SkillManager is told to change state and this monster's laser bullets are
            // closed.
            Singleton<SkillManager>.instance.ChangeState(this);
            Singleton<BulletManager>.instance.OnCharacterDead(this);
            // With retreat skills, the state becomes suffix, which also blocks further damage.
            // Without them, the boss dies now.
            if (monsterBase.BackSkillIDList.Count > 0)
            {
                state = State.StateSuffixState;
                Singleton<SkillManager>.instance.CastSkill(monsterBase.BackSkillIDList[0], this, true, null, SkillType.CharacterSkill);
            }
            else
            {
                Dead();
				if (Singleton<MonsterManager>.instance.CheckMonsterBothDead())
				{
					Singleton<SceneManager>.instance.Monster.SwitchState();
				}
			}
        }
        else
        {
            if (m_soundData.Damage != 0)
            {
                Main.AudioManager.Play(m_soundData.Damage, false, null);
            }
            if (isShine)
            {
                // The additive blend makes the skeleton flash, and SkeletonTintBack is then
                // started as a coroutine on emptymono.
                this.SkeletonBlendMode(BlendMode.Additive);
                emptymono.StartCoroutine(SkeletonTintBack());
            }
        }
    }
}
