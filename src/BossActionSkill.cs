/*
 * Plays a boss action: after a zero-second wait, OnFire marks the skill as firing and plays
 * actionName with singleAcitonPlayTime, leaving the countdown driven from Update to end it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BossActionSkill : Skill, ISkill
{
    public override void OnFinishFire()
    {
        base.OnFinishFire();
    }

    public override void Fire()
    {
        base.Fire();
    }

    public void Update()
    {
        OnUpdate();
    }

    public override IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0);
        isFire = true;
        if (!string.IsNullOrEmpty(actionName))
        {
            owner.PlayAction(actionName, false,singleAcitonPlayTime);
        }

    }
}
