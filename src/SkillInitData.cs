/*
 * Keeps one lookup of skill settings by id, filled from the per-type lists set on the component,
 * and copies a chosen entry onto a pooled Skill instance. Init must run first: it merges every
 * list into SkillHashMap, which GetSkillData then reads. BlindData writes the shared fields and
 * then the fields of the matching subclass. List fields are handed over by reference, and path
 * points become child objects of the skill.
 */
using System.Collections.Generic;
using UnityEngine;

//负责技能初始化信息的类
public class SkillInitData : MonoBehaviour
{
    /// <summary>
    /// Each list holds one data subtype; Init adds them to the map in declaration order, with the
    /// explore list first and BossActionSkillData last.
    /// </summary>
    public List<ExploreSkillData> ExploreSkillDataList = new List<ExploreSkillData>();
    //贝塞尔路径技能
    public List<BezierPathSkillData> BezierSkillDataList = new List<BezierPathSkillData>();
    //销毁技能
    public List<DestorySkillData> DestorySkillDataList = new List<DestorySkillData>();
    //多重笔直弹幕技能
    public List<MulStraightBulletSkillData> MulStraigthSkillDataList = new List<MulStraightBulletSkillData>();
    //沿路径发射技能
    public List<PathActionSkillData> PathActionSkillDataList = new List<PathActionSkillData>();
    //播放特效技能
    public List<PlayEffectSkillData> PlayEffectSkillDataList = new List<PlayEffectSkillData>();
    //召唤技能
    public List<SummonMonsterSkillData> SummonSkillDataList = new List<SummonMonsterSkillData>();

    //技能哈希表
    private Dictionary<int,SKillData> SkillHashMap = new Dictionary<int, SKillData>();

    /// <summary>
    /// Entries here are typed as the base SKillData, so BlindData's subtype branches, which test
    /// the runtime type, leave them with only the shared fields unless an entry is one of the
    /// subtypes.
    /// </summary>
    public List<SKillData> BossActionSkillData = new List<SKillData>();

    /// <summary>
    /// Ids must be unique across all lists, not only within one. The first entry seen keeps the id,
    /// and later ones are only logged. For example, id 100 in both ExploreSkillDataList and
    /// BossActionSkillData resolves to the explore entry. The map is never cleared, so a second
    /// Init call finds every id already present and logs each one as a repeat.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < ExploreSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(ExploreSkillDataList[i].skillID))
            {
                SkillHashMap.Add(ExploreSkillDataList[i].skillID, ExploreSkillDataList[i]);
            }
            else
            {
                // A duplicate is reported and skipped rather than thrown, so the remaining entries
                // still load.
                Util.LogError("Repeat Skill ID:{0}", ExploreSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < BezierSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(BezierSkillDataList[i].skillID))
            {
                SkillHashMap.Add(BezierSkillDataList[i].skillID, BezierSkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", BezierSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < DestorySkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(DestorySkillDataList[i].skillID))
            {
                SkillHashMap.Add(DestorySkillDataList[i].skillID, DestorySkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", DestorySkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < MulStraigthSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(MulStraigthSkillDataList[i].skillID))
            {
                SkillHashMap.Add(MulStraigthSkillDataList[i].skillID, MulStraigthSkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", MulStraigthSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < PathActionSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(PathActionSkillDataList[i].skillID))
            {
                SkillHashMap.Add(PathActionSkillDataList[i].skillID, PathActionSkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", PathActionSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < PlayEffectSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(PlayEffectSkillDataList[i].skillID))
            {
                SkillHashMap.Add(PlayEffectSkillDataList[i].skillID, PlayEffectSkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", PlayEffectSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < SummonSkillDataList.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(SummonSkillDataList[i].skillID))
            {
                SkillHashMap.Add(SummonSkillDataList[i].skillID, SummonSkillDataList[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", SummonSkillDataList[i].skillID);
            }
        }

        for (int i = 0; i < BossActionSkillData.Count; i++)
        {
            if (!SkillHashMap.ContainsKey(BossActionSkillData[i].skillID))
            {
                SkillHashMap.Add(BossActionSkillData[i].skillID, BossActionSkillData[i]);
            }
            else
            {
                Util.LogError("Repeat Skill ID:{0}", BossActionSkillData[i].skillID);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown id, and for every id before Init has run, so callers must check
    /// the result.
    /// </summary>
    public SKillData GetSkillData(int skillId)
    {
        if (SkillHashMap.ContainsKey(skillId))
            return SkillHashMap[skillId];
        return null;
    }

    /// <summary>
    /// The skill passed in must be the subclass that matches the data type, for example
    /// ExploreBullet for ExploreSkillData. With any other type the as-cast yields null and the
    /// first subtype assignment throws a NullReferenceException. The same skill object is returned.
    /// </summary>
    public Skill BlindData(SKillData data,Skill skill)
    {
        // Common settings are copied first, so every skill type gets id, timing, fire point,
        // duration, animation and sound before its type-specific fields.
        skill.skillID = data.skillID;
        skill.delayTime = data.delayTime;
        // castSkillIdList is a List, so the skill ends up holding the very same list object as the
        // data entry, and a change made through either one shows in both.
        skill.castSkillIdList = data.castSkillIdList;
        skill.bulletId = data.bulletId;
        skill.firePoint = data.firePoint;
        skill.firePointName = data.firePointName;
        skill.nextSkillId = data.nextSkillId;
        skill.triggerValue = data.triggerValue;
        skill.actionName = data.actionName;
        skill.singleAcitonPlayTime = data.singleAcitonPlayTime;
        skill.actionPlayTimes = data.actionPlayTimes;
        skill.orginShootAngle = data.orginShootAngle;
        skill.oringRotation = data.oringRotation;
        skill.soundID = data.SoundID;

        // Each type block runs only when the runtime type of data matches, and writes only fields
        // that the matching Skill subclass declares.
        if (data is ExploreSkillData)
        {
            (skill as ExploreBullet).directionCount = (data as ExploreSkillData).directionCount;
            (skill as ExploreBullet).minAngle = (data as ExploreSkillData).minAngle;
            (skill as ExploreBullet).maxAngle = (data as ExploreSkillData).maxAngle;
            (skill as ExploreBullet).bulletCountPreGroup = (data as ExploreSkillData).bulletCountPreGroup;
            (skill as ExploreBullet).fireEffectID = (data as ExploreSkillData).fireEffectID;
            (skill as ExploreBullet).delteTime = (data as ExploreSkillData).delteTime;
            (skill as ExploreBullet).rotateSpeed = (data as ExploreSkillData).rotateSpeed;
            (skill as ExploreBullet).IsFaceEmemy = (data as ExploreSkillData).IsFaceEmemy;
            (skill as ExploreBullet).SkillWaveSoundID = (data as ExploreSkillData).SkillWaveSoundID;
        }

        //贝塞尔路径技能
        if (data is BezierPathSkillData)
        {
            // Each curve point becomes a new child GameObject of the skill, with the data position
            // as its local offset, so the curve follows the skill's transform; BezierPathSkill
            // reads their world positions on every step.
            GameObject startPos = new GameObject("startPos");
            startPos.transform.SetParent(skill.transform);
            // Because the positions are local, StartPos (0,0,0) and endPos (5,0,0) make a path
            // five units along the skill's own x axis from wherever the skill sits.
            startPos.transform.localPosition = (data as BezierPathSkillData).StartPos;

            GameObject endPos = new GameObject("endPos");
            endPos.transform.SetParent(skill.transform);
            endPos.transform.localPosition = (data as BezierPathSkillData).endPos;

            GameObject controlPoint1 = new GameObject("controlPoint1");
            controlPoint1.transform.SetParent(skill.transform);
            controlPoint1.transform.localPosition = (data as BezierPathSkillData).ControlPoint1;

            GameObject controlPoint2 = new GameObject("controlPoint2");
            controlPoint2.transform.SetParent(skill.transform);
            controlPoint2.transform.localPosition = (data as BezierPathSkillData).ControlPoint2;

            (skill as BezierPathSkill).Duration = (data as BezierPathSkillData).Duration;
            (skill as BezierPathSkill).StartPos = startPos;
            (skill as BezierPathSkill).endPos = endPos;
            (skill as BezierPathSkill).ControlPoint1 = controlPoint1;
            (skill as BezierPathSkill).ControlPoint2 = controlPoint2;
        }

        //销毁技能
        if (data is DestorySkillData)
        {
            (skill as DestroySkill).DestoryID = (data as DestorySkillData).DestoryID;
        }

        //多重笔直弹幕
        if(data is MulStraightBulletSkillData)
        {
            (skill as MulStraightBulletSkill).BulletOrderList = (data as MulStraightBulletSkillData).BulletOrderList;
            (skill as MulStraightBulletSkill).BulletIDOrderList = (data as MulStraightBulletSkillData).BulletIDOrderList;
        }

        //沿路径技能
        if(data is PathActionSkillData)
        {
            (skill as PathActionSkill).mPathInfo = new PathActionSkill.PathInfo();
            (skill as PathActionSkill).mPathInfo.duration = (data as PathActionSkillData).duration;

            // The path target is likewise a child transform at the data's local offset; PathInfo
            // keeps the Transform itself, not a fixed world position.
            GameObject targetPosition = new GameObject("targetPosition");
            targetPosition.transform.SetParent(skill.transform);
            targetPosition.transform.localPosition = (data as PathActionSkillData).targetPosition;

            (skill as PathActionSkill).mPathInfo.nextPosition = targetPosition.transform;
        }

        //特效技能
        if(data is PlayEffectSkillData)
        {
            (skill as PlayEffectSkill).effectId = (data as PlayEffectSkillData).effectId;
            (skill as PlayEffectSkill).playTimes = (data as PlayEffectSkillData).playTimes;
            (skill as PlayEffectSkill).posOffset = (data as PlayEffectSkillData).posOffset;
            (skill as PlayEffectSkill).singelEffectLastTime = (data as PlayEffectSkillData).singelEffectLastTime;
        }

        //召唤技能
        if(data is SummonMonsterSkillData)
        {
            (skill as SummonMonsterSkill).summonMonsterID = (data as SummonMonsterSkillData).summonMonsterID;
            (skill as SummonMonsterSkill).bornPos = (data as SummonMonsterSkillData).bornPos;
        }

        return skill;
    }

}
