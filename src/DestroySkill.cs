/*
 * Removes a character: Fire skips the base animation and sound and only starts DelayFire. OnFire
 * then destroys the character with DestoryID through SceneManager, or the owner itself when
 * DestoryID is 0, and finishes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DestroySkill : Skill
{
    [Header("销毁的目标ID")]
    public int DestoryID;
    public override void OnFinishFire()
    {
        isFire = false;
        base.OnFinishFire();
    }
    public void Update()
    {
        OnUpdate();
    }


    public override void Fire()
    {
        StartCoroutine(DelayFire(delayTime));
    }

    public override IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0);
        isFire = true;
        Character tmp = null;
        if(DestoryID != 0)
        {
            tmp = Singleton<SceneManager>.instance.FindCharacter(DestoryID);
        }
        else
        {
            tmp = owner;
        }
        // When no character is found, isFire stays set and the triggerValue countdown in OnUpdate
        // ends the skill.
        if(tmp != null)
        {
            Singleton<SceneManager>.instance.Destory(tmp);
            OnFinishFire();
        }
    }
}
