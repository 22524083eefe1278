/*
 * Fires fans of bullets in bulletCountPreGroup waves. Each wave splits minAngle to maxAngle into
 * directionCount angles, queues them in mDirection and requests one bullet per angle; each
 * OnLoadBullet call takes the front angle and launches the bullet along the skill's up vector
 * rotated by it. Waves are delteTime apart, and the skill turns by rotateSpeed after each wave and
 * by rotateSpeed degrees per second in Update. OnFire never calls OnFinishFire, so the
 * triggerValue countdown ends the skill.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ExploreBullet : Skill
{
    [Header("子弹组数")]
    /// <summary>
    /// 子弹组列数
    /// </summary>
    public int directionCount;

    [Header("发射最小角度")]
    /// <summary>
    /// 发射最小角度
    /// </summary>
    public int minAngle;

    [Header("发射最大角度")]
    /// <summary>
    /// 发射最大角度
    /// </summary>
    public int maxAngle;

    [Header("每个方向的子弹数量")]
    /// <summary>
    /// “每组”的子弹数
    /// </summary>
    public int bulletCountPreGroup;

    [Header("技能释放的同时播放的特效ID")]
    /// <summary>
    /// 子弹发射特效
    /// </summary>
    public int fireEffectID;

    [Header("子弹间隔时间")]
    /// <summary>
    /// “每一波”间隔时间
    /// </summary>
    public float delteTime;

    [Header("旋转角度")]
    public float rotateSpeed;

    [Header("是否锁定敌人位置发射")]
    public bool IsFaceEmemy;
    [Header("发射每波弹幕的音效")]
    public int SkillWaveSoundID;

    [HideInInspector]
    public List<float> mDirection = new List<float>();

    public override void OnInit()
    {
        
        base.OnInit();
        if(OnInitAction != null)
        {
            OnInitAction(this);
        }
    }

    void Update()
    {
        OnUpdate();

        transform.localEulerAngles += new Vector3(0, 0, rotateSpeed * Time.deltaTime);
    }

    public override void Fire()
    {
        base.Fire();
    }

    public override IEnumerator OnFire()
    {
        isFire = true;
        mDirection.Clear();

        Character tmp = null;
        if(IsFaceEmemy)
        {
            if(owner is Monster)
            {
                tmp = Singleton<SceneManager>.instance.Hero;
            }
            else
            {
                tmp = Singleton<SceneManager>.instance.Monster;
            }

            if (firePointName != string.Empty)
            {
                transform.position = owner.GetFirePointPos(firePointName);
            }
            if (fireEffectID != 0)
            {
                Singleton<EffectManager>.instance.playEffect(fireEffectID, transform.position);
            }
        }

        //收敛子弹发射间隔
        float angleDelta = directionCount > 1 ? (float)(maxAngle - minAngle) / (directionCount - 1) : 0;
        // For minAngle -30, maxAngle 30 and three directions the step is 30, giving -30, 0 and 30.
        // A single direction has no step and fires at minAngle.
        // When both ends are the same angle, such as 0 and 360 with four directions, the step is
        // 360/4 = 90, giving 0, 90, 180 and 270 with no bullet doubled at 360.
        if ((minAngle % 360) == (maxAngle % 360))
        {
            angleDelta = (float)(maxAngle - minAngle) / directionCount;
        }

        //each group bullet
        for (int i = 0; i < bulletCountPreGroup; i++)
        {
            if (firePointName != string.Empty)
            {
                transform.position = owner.GetFirePointPos(firePointName);
            }
            // Facing the enemy, the first wave's fire effect was already played above.
            if (fireEffectID != 0 && !(IsFaceEmemy && i == 0))
            {
                Singleton<EffectManager>.instance.playEffect(fireEffectID, transform.position);
            }

            if(IsFaceEmemy)
            {
                Vector2 v = (tmp.m_trans.transform.position - transform.position).normalized;
                if(tmp is Hero)
                {
                    v = (((Hero)tmp).rectTransfrom.position - transform.position).normalized;
                }
                // Vector2.Angle has no sign, so the side test supplies one: AngleAxis about +z
                // turns counterclockwise, so a target to the right of the owner needs a negative
                // angle.
                int angle = (int)Vector2.Angle(Vector2.up, v);
                if (owner.m_trans.position.x < tmp.m_trans.position.x)
                {
                    angle = -angle;
                }


                // The range is recentred on the aim angle each wave while keeping its width,
                // halved with integer division. For example, min 0, max 60 and an aim of -40
                // become -70 and -10. These values overwrite minAngle and maxAngle, so later waves
                // start from the shifted range.
                int offset = maxAngle - minAngle;
                minAngle = -offset / 2 + angle;
                maxAngle = offset / 2 + angle;
            }

           

            //get bullet list
            for (int j = 0; j < directionCount; j++)
            {
                mDirection.Add(minAngle + angleDelta * j);
            }

            //launch bullet
            for (int j = 0; j < directionCount; j++)
            {
                Singleton<BulletManager>.instance.Get(bulletId, OnLoadBullet);
            }

        	if(SkillWaveSoundID != 0)
		    {
				Main.AudioManager.Play(SkillWaveSoundID);
	        }


            yield return new WaitForSeconds(delteTime);

            transform.localEulerAngles += new Vector3(0, 0, rotateSpeed);
        }
    }
    public override void OnLoadBullet(Bullet bullet)
    {
        //发射子弹的子弹不会被Close接口剔除这里增加了一个判断
        if (transform == null || owner == null)
        {
            bullet.Close();
            return;
        }
        base.OnLoadBullet(bullet);

        if (mDirection.Count > 0)
        {
            Vector3 p1 = transform.up.normalized;
            Vector3 p2 = Vector3.zero; //原点
            Vector3 axis = new Vector3(0, 0, 1.0f);

            // p2 is the origin, so the launch direction is just transform.up rotated about z by
            // the front queued angle.
            Vector3 p3 = Quaternion.AngleAxis(mDirection[0], axis) * (p1 - p2);
            Vector3 p4 = p2 + p3;
            bullet.Attack(transform.position, p4);
            mDirection.RemoveAt(0);
        }
    }
}
