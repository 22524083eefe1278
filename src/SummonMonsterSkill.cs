/*
 * Asks SceneManager to load a SummonMonster after the DelayFire wait. Once it is loaded, the skill
 * places it at bornPos in local space, records that position on the monster and marks it alive.
 */
using System.Collections;
using UnityEngine;

//召唤一个Monster, Monster按照规定的AI工作, 工作一段事件后消失
public class SummonMonsterSkill : Skill
{
    [Header("召唤的怪物的ID")]
    public int summonMonsterID;

    [Header("召唤出来的怪物位置")]
    public Vector3 bornPos;

    public SummonMonsterSkill()
    {
    }
    public override void OnFinishFire()
    {
        base.OnFinishFire();
    }

    public override void Fire()
    {
        StartCoroutine(DelayFire(delayTime));
    }

    public void Update()
    {
        base.OnUpdate();
    }

    public override IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0f);
        isFire = true;
        Singleton<SceneManager>.instance.LoadSummonMonster(summonMonsterID, OnLoadMonster);
    }

    /// <summary>
    /// SceneManager calls this with the loaded monster. It sets both the transform and the
    /// monster's own bornPos field.
    /// </summary>
    public void OnLoadMonster(SummonMonster monster)
    {
        monster.m_trans.localPosition = bornPos;
        monster.bornPos = bornPos;
        monster.isAlive = true;
    }
}
