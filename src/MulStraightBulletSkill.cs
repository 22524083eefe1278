/*
 * Fires one straight bullet per cast, aimed at fireAngle from the skill's up vector. The bullet
 * takes its vertical offset from BulletOrderList and, when that list is set, its id from
 * BulletIDOrderList. A static index per owner, shared by all instances, moves one step per shot
 * and wraps to 0 at the end of BulletOrderList, so repeated casts by the same character walk
 * through the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

//多重笔直弹幕技能
public class MulStraightBulletSkill : Skill, ISkill
{
    [Serializable]
    public class bulletInfo
    {
        [Header("Y轴偏移值")]
        public float offsetY;
    }

    [Header("发射角度")]
    public float fireAngle;
    //子弹Y轴偏移表
    [Header("子弹发射顺序偏移表")]
    public List<bulletInfo> BulletOrderList = new List<bulletInfo>();
    [Header("子弹发射ID顺序表")]
    public List<int> BulletIDOrderList = new List<int>();
    /// <summary>
    /// Keyed by owner: with offsets 0, 0.5 and -0.5, three casts fire at y+0, y+0.5 and y-0.5, and
    /// the fourth starts over at 0.
    /// </summary>
    private static Dictionary<Character,int> globalIndexDic = new Dictionary<Character, int>();
    public void Update()
    {
        OnUpdate();
    }

    public override void OnInit()
    {
        base.OnInit();
        if (owner != null)
        {
            if (!globalIndexDic.ContainsKey(owner))
            {
                globalIndexDic.Add(owner, 0);
            }
            else
            {
                if(globalIndexDic[owner] >= BulletOrderList.Count)
                {
                    globalIndexDic[owner] = 0;
                }
            }
        }
        else
        {
            // Without an owner there is no index to use, so the skill is stopped and recycled at
            // once.
            ChangeState();
            Singleton<SkillManager>.instance.Recycle(this);
        }
    }

    public override void Fire()
    {
        base.Fire();
    }

    public override void Destory()
    {
        base.Destory();
        // The owner's index goes with the skill, so a destroyed character is not kept.
        if (owner != null)
        {
            globalIndexDic.Remove(owner);
        }
    }

    public override IEnumerator OnFire()
    {
        yield return new WaitForSeconds(0);
        isFire = true;

        if (firePointName != string.Empty)
        {
            transform.position = owner.GetFirePointPos(firePointName);
        }

        if (BulletIDOrderList.Count == 0)
        {
            //发射子弹
            
            Singleton<BulletManager>.instance.Get(bulletId, OnLoadBullet);
        }
        else
        {
            // The id is picked with the same index that OnLoadBullet then uses for the offset, so
            // BulletIDOrderList pairs entry by entry with BulletOrderList.
            Singleton<BulletManager>.instance.Get(BulletIDOrderList[globalIndexDic[owner]], OnLoadBullet);
        }
        base.OnFinishFire();
    }

    public override void OnLoadBullet(Bullet bullet)
    {
        base.OnLoadBullet(bullet);

        if (globalIndexDic[owner] >= BulletOrderList.Count)
        {
            globalIndexDic[owner] = 0;
        }

        Vector3 p1 = transform.up.normalized;
        Vector3 p2 = Vector3.zero; //原点
        Vector3 axis = new Vector3(0, 0, 1.0f);

        Vector3 p3 = Quaternion.AngleAxis(fireAngle, axis) * (p1 - p2);
        Vector3 p4 = p2 + p3;
        bullet.Attack(transform.position + new Vector3(0, BulletOrderList[globalIndexDic[owner]].offsetY, 0), p4);
        globalIndexDic[owner]++;
    }
}
