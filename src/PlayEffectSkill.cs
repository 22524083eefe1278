/*
 * Plays one effect several times in a row around a fire point, with a random offset each time and
 * a fixed wait between plays. OnInit sets triggerValue to the total play time, so the skill lasts
 * as long as the burst.
 */
using System.Collections;
using UnityEngine;

//一个特效播放的接口
public class PlayEffectSkill : Skill
{
    [Header("特效ID")]
    public int effectId;

    [Header("播放次数")]
    public int playTimes;

    [Header("播放便宜位置")]
    public int posOffset;

    [Header("单个特效的播放时间")]
    public float singelEffectLastTime;

    public PlayEffectSkill()
    {
    }
    public override void OnInit()
    {
        base.OnInit();
        // For example, 4 plays of 0.5 s each give a triggerValue of 2 s.
        triggerValue = singelEffectLastTime * playTimes;
    }

    private void Update()
    {
        base.OnUpdate();
    }

    public override void Fire()
    {
        StartCoroutine(DelayFire(delayTime));
    }

    public override IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0f);
        isFire = true;
        // An effectId of 0 plays nothing, and a missing owner or owner transform ends the
        // coroutine before any effect plays.
        if (effectId != 0)
        {
            if (owner == null)
                yield break;

            if (owner.m_trans == null)
            {
                yield break;
            }
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < playTimes; ++i)
            {
                if (string.IsNullOrEmpty(firePointName))
                {
                    pos = firePoint;
                    // Integer Random.Range excludes its upper bound, so posOffset 2 moves each
                    // axis by -2, -1, 0 or 1, and posOffset 0 gives no offset.
                    pos += new Vector3(Random.Range(-posOffset, posOffset), Random.Range(-posOffset, posOffset), 0);
                    Singleton<EffectManager>.instance.playEffect(effectId, pos, true);
                }
                else
                {
                    pos = owner.GetFirePointPos(firePointName);
                    pos += new Vector3(Random.Range(-posOffset, posOffset), Random.Range(-posOffset, posOffset), 0);
                    Singleton<EffectManager>.instance.playEffect(effectId, pos, false);
                }
                yield return new WaitForSeconds(singelEffectLastTime);
            }
        }
        yield break;
    }
}
