/*
 * Serializable skill records edited in the Unity inspector, with Header labels for each field.
 * SKillData holds what every skill shares: timing, bullet, fire point, chained and parallel
 * skills, and the animation. Each subclass adds the fields for one kind of skill: bullet fans,
 * Bezier paths, destroying a target, multi-straight bullets, path moves, summons and effects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SKillData
{
    [Header("技能ID")]
    public int skillID;
    [Header("技能延时播放的时间")]
    public float delayTime;
    [Header("子弹的预制名称")]
    public int bulletId;
    [Header("技能的释放位置")]
    public Vector3 firePoint;
    [Header("技能在角色上释放位置的名称")]
    public string firePointName;
    /// <summary>
    /// Starts empty rather than null, so a new record can be read without a null check.
    /// </summary>
    [Header("同时释放的技能")]
    public List<int> castSkillIdList = new List<int>();
    [Header("后置技能Id")]
    public int nextSkillId;
    [Header("技能持续时间")]
    public float triggerValue;
    [Header("动作名称")]
    public string actionName;
    [Header("单次动画的播放时间")]
    public float singleAcitonPlayTime;
    /// <summary>
    /// Defaults to one play, so a new skill plays its action once.
    /// </summary>
    [Header("动画播放次数")]
    public int actionPlayTimes = 1;
    [Header("初始发射角度")]
    public float orginShootAngle;
    [Header("发射技能者初始旋转角")]
    public Vector3 oringRotation;

    /// <summary>
    /// A value of 0 is the default for a skill that has no sound set.
    /// </summary>
    public int SoundID = 0;

    public string skillTypeString;
}

[System.Serializable]
public class ExploreSkillData : SKillData
{
    /// <summary>
    /// Bullets are fired in directionCount groups between minAngle and maxAngle, with
    /// bulletCountPreGroup bullets in each group.
    /// </summary>
    [Header("子弹组数")]
    public int directionCount;
    [Header("发射最小角度")]
    public int minAngle;
    [Header("发射最大角度")]
    public int maxAngle;
    [Header("每个方向的子弹数量")]
    public int bulletCountPreGroup;
    [Header("技能释放的同时播放的特效ID")]
    public int fireEffectID;
    [Header("子弹间隔时间")]
    public float delteTime;
    [Header("旋转角度")]
    public float rotateSpeed;
    [Header("是否锁定敌人位置发射")]
    public bool IsFaceEmemy;
    [Header("发射每波弹幕的音效")]
    public int SkillWaveSoundID;
}

[System.Serializable]
public class BezierPathSkillData : SKillData
{
    [Header("起点")]
    public Vector3 StartPos;
    [Header("终点")]
    public Vector3 endPos;
    /// <summary>
    /// Together with StartPos and endPos, the two control points define a cubic curve that the
    /// skill follows over Duration.
    /// </summary>
    [Header("曲线控制点1")]
    public Vector3 ControlPoint1;
    [Header("曲线控制点2")]
    public Vector3 ControlPoint2;
    [Header("运动时间")]
    public float Duration;
}

[System.Serializable]
public class DestorySkillData : SKillData
{
    [Header("销毁的目标ID")]
    public int DestoryID;
}


[System.Serializable]
public class MulStraightBulletSkillData : SKillData
{
    [Header("发射角度")]
    public float fireAngle;
    [Header("子弹发射顺序偏移表")]
    public List<MulStraightBulletSkill.bulletInfo> BulletOrderList = new List<MulStraightBulletSkill.bulletInfo>();
    [Header("子弹发射ID顺序表")]
    public List<int> BulletIDOrderList = new List<int>();
}
[System.Serializable]
public class PathActionSkillData : SKillData
{
    public Vector3 targetPosition;
    public float duration;
}

/// <summary>
/// 召唤怪物的技能数据结构
/// </summary>
[System.Serializable]
public class SummonMonsterSkillData : SKillData
{
    [Header("召唤的怪物的ID")]
    public int summonMonsterID;
    /// <summary>
    /// Spawn position for the summoned monster given by summonMonsterID.
    /// </summary>
    [Header("召唤出来的怪物位置")]
    public Vector3 bornPos;
}

/// <summary>
/// 播放特效技能数据结构
/// </summary>
[System.Serializable]
public class PlayEffectSkillData : SKillData
{
    [Header("特效ID")]
    public int effectId;
    [Header("播放次数")]
    public int playTimes;
    /// <summary>
    /// An int, unlike the Vector3 positions the other records use.
    /// </summary>
    [Header("播放便宜位置")]
    public int posOffset;
    [Header("单个特效的播放时间")]
    public float singelEffectLastTime;
}
