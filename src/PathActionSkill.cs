/*
 * Moves the owning monster in a straight line to one target transform, then reports the skill
 * finished. OnFire starts a linear DOTween move and a one-shot timer. When the timer fires it
 * snaps the owner onto the target and calls OnFinishFire. That call pauses the tween, tells a
 * Monster owner through SkillDone so its skill chain can go on, and hands the skill back to
 * SkillManager for reuse. Destory and ChangeState pause the tween so a stopped skill no longer
 * moves the owner.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

//Monster按照规定的路径运动
public class PathActionSkill : Skill, ISkill
{
    private Tweener tweenr;
    [Serializable]
    public class PathInfo
    {
        [Header("运动的目标点")]
        public Transform nextPosition;
        [Header("运动时间")]
        public float duration;
    }

    public PathInfo mPathInfo;
    private FixedUpdateTimer m_timer;

    public PathActionSkill()
    {
    }
    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnFinishFire()
    {
        tweenr.Pause();
        Util.LogForSkill("Skill {0} Done", skillID);
        Monster monster = owner as Monster;
        if (monster != null)
            monster.SkillDone(skillID);
        StopAllCoroutines();
        Singleton<SkillManager>.instance.Recycle(this);
    }

    public override void Fire()
    {
        base.Fire();
    }

    public override IEnumerator OnFire()
    {
        isFire = true;
        if (owner != null)
        {
            tweenr = owner.m_trans.DOMove(mPathInfo.nextPosition.position, mPathInfo.duration).SetEase(Ease.Linear);
            var duration = 0f;
            // The timer waits for the longer of the move time and triggerValue. For example,
            // duration 2 and triggerValue 3 give a 3 second wait: the owner reaches the target at
            // 2 s and holds there for 1 s before the skill finishes.
            if (mPathInfo.duration > triggerValue)
            {
                duration = mPathInfo.duration;
            }
            else
            {
                duration = triggerValue;
            }
            m_timer = new FixedUpdateTimer(duration, 1, delegate ()
            {
                if (owner == null)
                    return;

                if (owner.m_trans == null)
                {
                    return;
                }
                // Snapping puts the owner exactly on the target even if the tween was paused or is
                // still short of it.
                owner.m_trans.position = mPathInfo.nextPosition.position;
                OnFinishFire();
            });
            m_timer.Start();
        }
        else
        {
            OnFinishFire();
        }
        yield break;
    }

    public override void Destory()
    {
        tweenr.Pause();
        if (m_timer != null)
        {
            m_timer.Stop();
        }
        m_timer = null;
        base.Destory();
    }

    public override void ChangeState()
    {
        Util.LogForSkill("changeState");
        base.ChangeState();
        tweenr.Pause();
    }
}
