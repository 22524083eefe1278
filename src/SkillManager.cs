/*
 * Pools and fires skill objects. CastSkill reuses a pooled Skill from SkillList when one exists.
 * Otherwise it queues the owner and callback in cacheOwner and cacheInitfunc and builds a new
 * object from m_skillinitData, which OnLoad then pairs with those queued values. Either way the
 * skill is initialized, fired and kept in usingSkillList until Recycle returns it to the pool or
 * an owner-based teardown destroys it. Init's load callback must run before any cast misses the
 * pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : Singleton<SkillManager>
{

    /// <summary>
    /// 技能Init 数据
    /// </summary>
    public SkillInitData m_skillinitData;

    /// <summary>
    /// 能高效的查找一个技能，池子中是否有该技能
    /// </summary>
    public Dictionary<int, List<Skill>> SkillList = new Dictionary<int, List<Skill>>();

    /// <summary>
    /// Per owner, the number of casts of each skill ID still waiting for OnLoad to give an instance
    /// that owner.
    /// </summary>
    public Dictionary<Character, Dictionary<int, int>> cacheOwner = new Dictionary<Character, Dictionary<int, int>>();
    //自身已经生成的技能列表
    public List<Skill> usingSkillList = new List<Skill>();
    /// <summary>
    /// Per skill ID, init callbacks in cast order, nulls included; OnLoad takes index 0, so
    /// instances receive them first in, first out.
    /// </summary>
    public Dictionary<int, List<Action<Skill>>> cacheInitfunc = new Dictionary<int, List<Action<Skill>>>();
    /// <summary>
    /// 场景技能
    /// </summary>
    /// <param name="skillID"></param>
    public void CastSceneSkill(int skillID, Action<Skill> func = null)
    {
        // Scene skills are owned by the scene's current Monster and are not action triggers; with
        // no Monster, nothing is cast.
        if(Singleton<SceneManager>.instance.Monster!=null)
        CastSkill(skillID, Singleton<SceneManager>.instance.Monster, false, func ,SkillType.SceneSkill);
    }

    /// <summary>
    /// 技能初始化
    /// </summary>
    public void Init()
    {
        // m_skillinitData stays null until this callback runs, and LoadSkill reads it, so this
        // must finish before any cast misses the pool.
        Main.ResManager.LoadPrefab("skillconfig", "skillconfig", delegate(UnityEngine.Object[] objs)
        {
            var go = UnityEngine.Object.Instantiate(objs[0]) as GameObject;
            m_skillinitData = go.GetComponent<SkillInitData>();
         
            m_skillinitData.Init();
        });
    }

    private static Dictionary<string, int> gm;
    /// <summary>
    /// 添加技能
    /// </summary>
    /// <param name="skillId"></param>
    public void CastSkill(int skillId,Character owner, bool isActionTrigger = true, Action<Skill> func = null, SkillType type = SkillType.CharacterSkill)
    {
        if (skillId == 0)
        {
            return;
        }

        // Pool hit: the first pooled instance leaves the pool and is reset with this call's values
        // before OnInit and Fire, bypassing cacheOwner and cacheInitfunc.
        if (SkillList.ContainsKey(skillId) && SkillList[skillId].Count > 0)
        {
            var skillObj = SkillList[skillId][0];
            SkillList[skillId].Remove(skillObj);
           skillObj.IsTrigger = isActionTrigger;
            skillObj.OnInitAction = func;
            skillObj.owner = owner;
            skillObj.m_skillType = type;
            skillObj.OnInit();
            skillObj.Fire();         
            usingSkillList.Add(skillObj);
        }
        else
        {
            //缓存数量
            if (!cacheOwner.ContainsKey(owner))
            {
                cacheOwner.Add(owner, new Dictionary<int, int>());
                cacheOwner[owner].Add(skillId, 0);
            }
            if (!cacheOwner[owner].ContainsKey(skillId))
            {
                cacheOwner[owner].Add(skillId, 0);
            }
            // Pool miss: a new owner's entry starts at 0 in the first block, the second block is
            // skipped, and this increment makes the pending count 1.
            cacheOwner[owner][skillId]++;

            if (!cacheInitfunc.ContainsKey(skillId))
            {
                cacheInitfunc.Add(skillId, new List<Action<Skill>>());
            }
            cacheInitfunc[skillId].Add(func);
            // LoadSkill reaches OnLoad without waiting, so the count and callback queued above are
            // consumed in this same call unless the skill data is missing.
            LoadSkill(skillId, isActionTrigger, type);
        
        }
       

    }


    /// <summary>
    /// 加载技能
    /// </summary>
    /// <param name="key"></param>
    /// <param name="isTrigger"></param>
    private void LoadSkill(int key, bool isTrigger, SkillType type)
    {
         // Named after the ID so OnLoad can parse the ID back from the name.
         GameObject skillPrefab = new GameObject(key.ToString());
         var skillData = m_skillinitData.GetSkillData(key);
        // Missing data destroys the empty object and fires nothing, leaving the pending count and
        // callback queued by CastSkill in place.
        if (skillData == null)
        {
            Util.LogError("skilldata is null:{0}",key);
            GameObject.Destroy(skillPrefab);
            return;
        }
        //根据技能的类型加载不同类型的技能
        switch (skillData.skillTypeString)
        {
           
            // skillTypeString selects the component class, and BlindData fills that component from
            // skillData; a string not listed adds no component.
            case "ExploreBullet":
                {
                    var item = skillPrefab.AddComponent<ExploreBullet>();
                    item = (ExploreBullet)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "BezierPathSkill":
                {
                    var item = skillPrefab.AddComponent<BezierPathSkill>();
                    item = (BezierPathSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "MulStraightBulletSkill":
                {
                    var item = skillPrefab.AddComponent<MulStraightBulletSkill>();
                    item = (MulStraightBulletSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "DestroySkill":
                {
                    var item = skillPrefab.AddComponent<DestroySkill>();
                    item = (DestroySkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "PathActionSkill":
                {
                    var item = skillPrefab.AddComponent<PathActionSkill>();
                    item = (PathActionSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "PlayEffectSkill":
                {
                    var item = skillPrefab.AddComponent<PlayEffectSkill>();
                    item = (PlayEffectSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "SummonMonsterSkill":
                {
                    var item = skillPrefab.AddComponent<SummonMonsterSkill>();
                    item = (SummonMonsterSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
            case "BossActionSkill":
                {
                    var item = skillPrefab.AddComponent<BossActionSkill>();
                    item = (BossActionSkill)m_skillinitData.BlindData(skillData, item);
                }
                break;
        }
        skillPrefab.GetComponent<Skill>().m_skillType = type;

            if (isTrigger) OnLoadTriggerSkill(new UnityEngine.Object[] { skillPrefab });
            else
            {
                OnLoadCastSkill(new UnityEngine.Object[] {skillPrefab});
            }
        

    }
    /// <summary>
    /// 加载到场景时的技能
    /// </summary>
    /// <param name="objs"></param>
    void OnLoadTriggerSkill(UnityEngine.Object[] objs)
    {
        OnLoad(objs, true);
    }
    /// <summary>
    /// 加载到场景时的技能
    /// </summary>
    /// <param name="objs"></param>
    void OnLoadCastSkill(UnityEngine.Object[] objs)
    {
        OnLoad(objs, false);
    }

    void OnLoad(UnityEngine.Object[] objs, bool isTrigger = true)
    {
        var skillPrefab = objs[0] as GameObject;
        if (skillPrefab == null)
        {
            return;
        }
        skillPrefab.transform.SetParent(Singleton<SceneManager>.instance.Parent);
        skillPrefab.transform.localPosition = Vector3.zero;
        //用预设的名字来标识这个预设，因为加载的预设会加上后缀
        skillPrefab.name = skillPrefab.name.Replace("(Clone)", string.Empty);
        Skill s = skillPrefab.GetComponent<Skill>();
        // Recovers the requested ID from the name set in LoadSkill; Recycle later pools the
        // instance under this ID.
        s.skillID = int.Parse(skillPrefab.name);
        usingSkillList.Add(s);
        skillPrefab.transform.localScale = Vector3.one;
        s.IsTrigger = isTrigger;

        // Gives the instance the first owner with a positive pending count for this ID and
        // consumes one of that count.
        foreach (var item in cacheOwner)
        {
            if (item.Value.ContainsKey(s.skillID)&&item.Value[s.skillID]>0)
            {
                s.owner = item.Key;
                item.Value[s.skillID]--;
                break;
            }
        }

        // With no queued callback, OnInitAction keeps its current value.
        if (cacheInitfunc.ContainsKey(s.skillID)&&cacheInitfunc[s.skillID].Count>0)
        {
            s.OnInitAction = cacheInitfunc[s.skillID][0];
            //取出后则删除
            cacheInitfunc[s.skillID].RemoveAt(0);
        }
       
        s.OnInit();
        s.Fire();
    }

    /// <summary>
    /// 回收技能
    /// </summary>
    public void Recycle(Skill skill)
    {
        // Only skills in usingSkillList are pooled, so a second Recycle of the same skill does
        // nothing.
        if (skill == null)
            return;

        if (!usingSkillList.Contains(skill))
        {
            return;
        }

        // Pooled per skillID, at most once each; the GameObject is neither destroyed nor
        // deactivated here.
        if (!SkillList.ContainsKey(skill.skillID))
        {
            SkillList.Add(skill.skillID, new List<Skill>());
        }
        if (!SkillList[skill.skillID].Contains(skill))
        {
            SkillList[skill.skillID].Add(skill);
        }
        //从活跃列表移除
        usingSkillList.Remove(skill);
    }


     /// <summary>
     /// Tears down the pool and the active list, calling Destory on each non-null skill before
     /// destroying its GameObject.
     /// </summary>
     public void Close()
    {
        var ie = SkillList.GetEnumerator();
        while (ie.MoveNext())
        {
            // i-- and i++ cancel, so i stays 0 and each pass removes the first element: a list of
            // 3 drains in 3 passes.
            for (int i = 0; i < ie.Current.Value.Count; i--, i++)
            {
                if (ie.Current.Value[i] != null)
                {
                    ie.Current.Value[i].Destory();
                    GameObject.Destroy(ie.Current.Value[i].gameObject);
                }
                ie.Current.Value.RemoveAt(i);
            }
        }

        SkillList.Clear();
        cacheOwner.Clear();
        for (int i = 0; i < usingSkillList.Count; i--, i++)
        {
            if (usingSkillList[i] != null)
            {
                usingSkillList[i].Destory();
                GameObject.Destroy(usingSkillList[i].gameObject);
            }
            usingSkillList.RemoveAt(i);

        }
        usingSkillList.Clear();
    }


     public void ChangeState(Monster monster)
     {
         
         for (int i = 0; i < usingSkillList.Count; i++)
         {
             // Recycle removes the skill from usingSkillList, so i-- revisits slot i, where the
             // next skill now sits: with [A, B] and A matching, B moves to 0 and is checked next.
             if (usingSkillList[i] != null && usingSkillList[i].owner.ID == monster.ID)
             {
                 usingSkillList[i].ChangeState();
                     // 切阶段做缓存回收
                 Recycle(usingSkillList[i]);
                 i--;
             }
         }
         // Pooled skills keep their last owner, so this monster's pooled ones, including those
         // just recycled above, also get ChangeState.
         var ie = SkillList.GetEnumerator();
         while (ie.MoveNext())
         {
             for (int i = 0; i < ie.Current.Value.Count; i++)
             {
                 if (ie.Current.Value[i].owner != null)
                 {
                     if (ie.Current.Value[i].owner.ID == monster.ID)
                     {
                         ie.Current.Value[i].ChangeState();
                     } 
                 }
             }
         }
     }


     /// <summary>
     /// Only the owner's CharacterSkill instances, matched by ID, are destroyed, without Destory
     /// and without returning to the pool.
     /// </summary>
     public void KillSkill(Character owner)
     {
         for (int i = 0; i < usingSkillList.Count; i++)
         {
             if (usingSkillList[i] != null && usingSkillList[i].owner.ID == owner.ID && usingSkillList[i].m_skillType == SkillType.CharacterSkill)
             {
                 GameObject.Destroy(usingSkillList[i].gameObject);
                 usingSkillList.RemoveAt(i);
                 i--;
             }
         }
     }

     /// <summary>
     /// 技能拥有者死亡
     /// </summary>
     /// <param name="owner"></param>
     public void OnCharaterDestory(Character owner)
     {
         //不会存在池中
         if (cacheOwner.ContainsKey(owner))
         {
             // Once this entry is gone, OnLoad can no longer assign this owner to a newly built
             // instance.
             cacheOwner.Remove(owner);
         }
         // Matched by owner reference rather than by ID, and each match gets Destory before its
         // GameObject is destroyed.
         for (int i = 0; i < usingSkillList.Count; i++)
         {
             if (usingSkillList[i] != null && usingSkillList[i].owner == owner)
             {
                 usingSkillList[i].Destory();
                 GameObject.Destroy(usingSkillList[i].gameObject);
                 usingSkillList.RemoveAt(i);
                 i--;
             }
         }


     }
}


/// <summary>
/// CharacterSkill is CastSkill's default; CastSceneSkill passes SceneSkill, which KillSkill leaves
/// alone.
/// </summary>
public enum SkillType
{
    SceneSkill,
    CharacterSkill
}
