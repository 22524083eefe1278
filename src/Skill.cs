/*
 * Runs the shared lifecycle of every pooled skill. OnInit loads counters from the bound settings.
 * Fire starts the caster animation and sound, then DelayFire, which aims the skill, casts any
 * companion skills and starts OnFire. Subclasses override OnFire to emit bullets or move the
 * caster. They end either through OnFinishFire, or by setting isFire so that OnUpdate counts value
 * down from triggerValue until the skill goes back to SkillManager. The subclasses shown call
 * OnUpdate from their own Update.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Skill : MonoBehaviour, ISkill
{
    [HideInInspector]
    public int skillID;
    [Header("技能延时播放的时间")]
    public float delayTime;
    [Header("同时释放的技能")]
    public List<int> castSkillIdList = new List<int>();
    [Header("子弹的预制名称")]
    public int bulletId;

    [HideInInspector]
    public List<Bullet> bulletGameObjectList = new List<Bullet>();
    /// <summary>
    /// 位置坐标
    /// </summary>
    [Header("技能的释放位置")]
    public Vector3 firePoint;
    [Header("技能在角色上释放位置的名称")]
    public string firePointName;
    [HideInInspector]
    protected bool isFire = false;
    public Action<Skill> func;
    [Header("后置技能Id")]
    public int nextSkillId;
    [Header("技能持续时间")]
    public float triggerValue;
    /// <summary>
    /// Seconds left in the active phase. OnInit copies it from triggerValue, and it only counts
    /// down while isFire is true.
    /// </summary>
    [HideInInspector]
    public float value;
    [Header("动作名称")]
    /// <summary>
    /// 动作名称
    /// </summary>
    public string actionName;
    [Header("动画播放次数")]
    /// <summary>
    /// 动画播放次数
    /// </summary>
    public int actionPlayTimes = 1;
    /// <summary>
    /// Plays left in the current cast; Fire and each PlayAction both take one off. For
    /// actionPlayTimes 2 it goes 2, then 1 after Fire, then 0 after the first play (another is
    /// still queued), then -1 after the second play, giving two plays.
    /// </summary>
    private int m_actionPlaytimes = 1;
    [Header("单次动画的播放时间")]
    /// <summary>
    /// 单次动画的播放时间
    /// </summary>
    public float singleAcitonPlayTime;
    [Header("初始发射角度")]
    /// <summary>
    /// 初始发射角度
    /// </summary>
    public float orginShootAngle;
    [Header("发射技能者初始旋转角")]
    /// <summary>
    /// 发射技能者初始角度
    /// </summary>
    public Vector3 oringRotation;
    [HideInInspector]
    public Character owner;
    private int curStateIndex = 0;
    private int curActionIndex = 0;
    [HideInInspector]
    public bool IsTrigger = false;
    [Header("技能音效ID")]
    public int soundID;
    [Header("技能音效延时播放时间")]
    public float soundDelayTime;
    public Action<Skill> OnInitAction;
    [HideInInspector]
    public SkillType m_skillType;
    /// <summary>
    /// 初始化
    /// 具体子类实现自己内部的逻辑（占位为主）
    /// </summary>
    public virtual void OnInit()
    {
        isFire = false;
        if (owner == null)
        {
            return;
        }
        value = triggerValue;
        m_actionPlaytimes = actionPlayTimes;
        // The fixed local offset is only used when no named fire point is set; the subclasses look
        // up named points on the owner at fire time.
        if (firePoint != Vector3.zero && firePointName == string.Empty)
        {
            transform.localPosition = firePoint;
        }
    }
    public virtual void OnUpdate()
    {
        if (isFire)
        {
            value -= Time.deltaTime;
            if (value <= 0)
            {
                // Parking value at float.MaxValue keeps the countdown from reaching zero again, so
                // the skill is reported and recycled once.
                value = float.MaxValue;
                Util.LogForSkill("Skill {0} Done", skillID);

                if (owner is Monster)
                {
                    (owner as Monster).SkillDone(skillID);
                }
                StopAllCoroutines();
                Singleton<SkillManager>.instance.Recycle(this);
            }
        }
    }

    /// <summary>
    /// 载入子弹函数
    /// </summary>
    public virtual void OnLoadBullet(Bullet bullet)
    {
        // Callback handed to BulletManager.Get; tracking the bullet here lets Close return it to
        // the pool under bulletId.
        if (bulletGameObjectList == null)
        {
            bulletGameObjectList = new List<Bullet>();
        }
        bulletGameObjectList.Add(bullet);
        bullet.SetOwner(owner);
    }
    public virtual void Close()
    {
        for (int i = 0; i < bulletGameObjectList.Count; i++)
        {
            Singleton<BulletManager>.instance.Recycle(bulletId, bulletGameObjectList[i]);
        }
        bulletGameObjectList.Clear();
    }
    /// <summary>
    /// 销毁接口
    /// </summary>
    public virtual void Destory()
    {
        StopAllCoroutines();
    }

    public virtual void Fire()
    {
        StopAllCoroutines();

        m_actionPlaytimes--;

        PlayAction();

        if (soundID != 0)
        {
            // A nonzero soundDelayTime defers the sound through a Timer while the cast goes on;
            // zero plays it at once.
            if (soundDelayTime != 0)
            {
                Timer timer = new Timer(soundDelayTime, 1, () =>
                {
                    Main.AudioManager.Play(soundID);
                });
                timer.Start();
            }
            else
            {
                Main.AudioManager.Play(soundID);
            }
        }

        StartCoroutine(DelayFire(delayTime));
    }

    public void SetFirePos(Vector3 pos)
    {
        transform.position = pos;
    }

    public virtual IEnumerator DelayFire(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // Each fire resets the skill's own z angle to orginShootAngle, which clears rotation added
        // by an earlier spin.
        transform.localEulerAngles = new Vector3(0, 0, orginShootAngle);

        // A missing caster, or one without a transform, cannot be aimed or moved, so the skill is
        // recycled without firing.
        if (owner == null || owner.m_trans == null)
        {
            StopAllCoroutines();
            Singleton<SkillManager>.instance.Recycle(this);
            yield break;
        }

        if (owner != null)
        {
            owner.m_trans.localEulerAngles = oringRotation;
        }
        else
        {
            owner.m_trans.localEulerAngles = Vector3.zero;
        }

        if (CheckCanCastSkill())
        {

            // Companion skills in castSkillIdList are cast on the same owner before this skill's
            // OnFire starts.
            for (int i = 0; i < castSkillIdList.Count; i++)
            {
                Singleton<SkillManager>.instance.CastSkill(castSkillIdList[i], owner, false, null, SkillType.CharacterSkill);
            }
            StartCoroutine(OnFire());
        }
        else
        {
            yield break;
        }
    }

    public virtual IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0);
        OnFinishFire();
    }

    public virtual void OnFinishFire()
    {
        StopAllCoroutines();
        
        // A zero triggerValue ends the skill here and recycles it at once.
        if (triggerValue == 0)
        {
            isFire = false;
            Singleton<SkillManager>.instance.Recycle(this);
            return;
        }
        // For other owners that are not TwinMonster, a Monster is told the skill is done and the
        // countdown is parked, so the skill is not recycled here; TwinMonster owners skip this and
        // keep the countdown running.
        if(owner != null && !(owner is TwinMonster))
        {
            if(owner is Monster)
            {
                (owner as Monster).SkillDone(skillID);
            }
            isFire = false;
            value = float.MaxValue;
        }
    }

    public void PlayAction()
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }

        if (owner == null)
        {
            return;
        }

        if (owner is Monster && !(owner as Monster).isAlive)
        {
            return;
        }

        // With actionPlayTimes 0 the action is played once with true instead of false, and no
        // repeats are queued.
        if (actionPlayTimes != 0)
        {
            owner.PlayAction(actionName, false);
            m_actionPlaytimes--;
            if (m_actionPlaytimes >= 0)
            {
                StartCoroutine(DelayPlayNextAction(singleAcitonPlayTime));
            }
        }
        else
        {
            owner.PlayAction(actionName, true);
        }
    }

    //以脚本播完动画的实际时间为长度 给技能加上多次播放动画的时间
    public IEnumerator DelayPlayNextAction(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PlayAction();
    }
    public void OnDisable()
    {
        StopAllCoroutines();
    }
    public void OnEnable()
    {
        isFire = false;
    }
    public bool CheckCanCastSkill()
    {
        return true;
    }

    /// <summary>
    /// Stops the skill in place without recycling it; value is parked so OnUpdate will not recycle
    /// it later either.
    /// </summary>
    public virtual void ChangeState()
    {
        StopAllCoroutines();
        isFire = false;
        value = float.MaxValue;
    }

    public virtual void Kill()
    {

        StopAllCoroutines();
        isFire = false;
        value = float.MaxValue;
    }
}
