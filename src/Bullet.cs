/*
 * Runs one pooled projectile whose settings come from a BulletBase record looked up by ID in
 * OnLoad; OnInit reads that record to reset the bullet, so it needs OnLoad to have run first.
 * Attack, and after any intro animation DoAttack, places and launches the bullet. It then moves
 * either by Rigidbody2D velocity plus a per-frame acceleration, or, as a tracing bullet, by
 * translating along its local up axis while TraceBullet re-aims it. OnUpdate and OnLateUpdate run
 * timers, spin, scale, sine swing and laser damage ticks, and the trigger callbacks decide
 * bounces, bullet-versus-bullet wear, hits and closing. OnClose hands the bullet back to
 * BulletManager for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System;

public class Bullet : SceneObject
{
    public BulletType bulletType;
    public BulletWorkType bulletworkType;
    /// <summary>
    /// Handed to BulletManager.Recycle in OnClose so the pool can file this bullet under its ID.
    /// </summary>
    public int bulletID;
    /// <summary>
    /// SetOwner fills this with the monster or hero tag, and every collision path compares it with
    /// the other collider's tag so a bullet skips its own side.
    /// </summary>
    public string ownerTag = string.Empty;
    public GameObject m_target;
    public Vector3 m_direction;
    /// <summary>
    /// Called at the end of OnLoad with this bullet, once its object is set up and registered with
    /// BulletManager.
    /// </summary>
    public Action<Bullet> func;
    /// <summary>
    /// Lowered by one on each edge bounce; once it is zero, an edge hit closes the bullet only on
    /// edges whose name contains "_b".
    /// </summary>
    public int bounesCount;    //子弹反弹次数
    public float moveSpeed;        //初速度
    private Vector3 mRotateSpeed;  //转速
    private Vector3 mScaleSpeed;   //缩放速度
    private TraceBullet traceBullet; //追踪轨迹
    /// <summary>
    /// Remaining lifetime, counted down in OnUpdate only when bulletBase.aliveTime is nonzero; it
    /// is set to float.MaxValue when it runs out so Close runs once.
    /// </summary>
    private float maliveTime;
    private Vector2 accSpeed;   //加速度
    private Rigidbody2D rigibody;
    private BulletBase bulletBase;
    /// <summary>
    /// Velocity saved by Pause and put back by Resume.
    /// </summary>
    private Vector2 orginSpeed;
    private bool isPause;
    private SkeletonAnimation m_skelAnim;
    private Character m_owner;
    /// <summary>
    /// Set to float.MaxValue once the explosion skill is cast, so the countdown in OnUpdate cannot
    /// cast it a second time.
    /// </summary>
    private float m_exploreTime;       //子弹爆炸剩余时间
    public bool isTrace;             //是否是追踪弹
    private float traceDelta;        //追踪速度刷新时间
    private float traceTime;         //追踪时间
    /// <summary>
    /// Hit points against opposing bullets; each hit subtracts the other bullet's damage.
    /// </summary>
    private int health;              //子弹生命
    public bool isLaser;              //是不是激光
    public bool isLaserWork;           //激光是否发射
    /// <summary>
    /// Opposing objects now inside the laser: OnTriggerStay adds them once, OnTriggerExit removes
    /// them, OnClose clears the list, and OnUpdate damages each of them on every laser tick.
    /// </summary>
    public List<GameObject> laserTarget = new List<GameObject>();
    private BoxCollider2D laserCollider;
    /// <summary>
    /// Countdown to the next laser damage tick, refilled from bulletBase.laserUpdateTime after each
    /// tick.
    /// </summary>
    private float laserUpdateTime;
    /// <summary>
    /// Squash tween started by an edge bounce and chained back to full scale.
    /// </summary>
    private Tweener m_scaleTween;
    public Character Owner { get { return this.m_owner; } }

    //正弦
    private float m_Time = 0;
    /// <summary>
    /// Local y at launch; OnLateUpdate swings the bullet around this line.
    /// </summary>
    private float orginY;

    //子弹的随机旋转速度
    private float m_randomRotateSpeed;
    /// <summary>
    /// Either -1 or 1, the sign of the random spin.
    /// </summary>
    private float m_randomRotateDirection;
    private Vector3 m_randomRotateSpeedV3;

    /// <summary>
    /// Resets a pooled bullet from bulletBase each time it is brought back; a laser that is still
    /// firing returns at once and keeps its state.
    /// </summary>
    public override void OnInit()
    {
        if (this.isLaserWork)
        {
            return;
        }
        base.OnInit();

        // DoAttack checks this flag and OnClose clears it, so a delayed launch does nothing once
        // the bullet has closed.
        this.isWork = true;
        if (this.m_gameObject == null)
        {
            this.Close();
            return;
        }

        bulletImage = m_gameObject.GetComponent<Image>();

        bulletType = BulletType.NORMAL;
        //注册碰撞事件
        this.m_collider.RegisterTriggerEnterFunc(OnTriggerEnter);

        rigibody = m_gameObject.GetComponent<Rigidbody2D>();

        if (rigibody != null)
        {
            // Continuous detection keeps fast bullets from passing through thin colliders between
            // physics steps.
            rigibody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        }

        // A bullet that does not vanish on hit stays alive; NormalBulletCollider then only
        // switches its collider off for a short time after each hit.
        if (bulletBase.isHitDisappear == 0)
        {
            bulletType = BulletType.LASTDAMAGE;
        }

        moveSpeed = bulletBase.moveSpeed;
        bounesCount = bulletBase.bounceCount;

        // A traceDelta of zero makes a plain bullet; any other value makes it a tracing bullet.
        isTrace = bulletBase.traceDelta == 0f ? false : true;
        traceDelta = bulletBase.traceDelta;
        traceTime = bulletBase.traceTime;
        health = bulletBase.health;

        maliveTime = bulletBase.aliveTime;

        //设置自身状态
        m_trans.localEulerAngles = Vector3.zero;
        m_trans.localScale = Vector3.one;
        // Spin lies only on z and is applied in OnUpdate, scaled by deltaTime, when rotateSpeed is
        // above zero.
        mRotateSpeed = new Vector3(0, 0, bulletBase.rotateSpeed);
        // x and y grow at the same rate; z is left at 1.
        mScaleSpeed = new Vector3(bulletBase.scaleSpeed, bulletBase.scaleSpeed, 0);

        this.m_collider.RegisterTriggerStayFunc((coll) =>
        {
            this.OnTriggerStay(coll);
        });

        this.m_collider.RegisterTriggerExitFunc((coll) =>
        {
            this.OnTriggerExit(coll);
        });

        //爆炸子弹的爆炸时间
        m_exploreTime = bulletBase.exploreTime;

        // A nonzero laser tick time makes this a laser. The rect is 1280 wide, and the collider is
        // offset by half that width (640), so its 1280-wide box starts at the pivot and reaches
        // along local +x. The collider stays off until DoAttack turns it on.
        if (bulletBase.laserUpdateTime != 0)
        {
            laserUpdateTime = bulletBase.laserUpdateTime;
            bulletType = BulletType.LASER;
            isLaser = true;
            isLaserWork = false;
            (m_trans as RectTransform).sizeDelta = new Vector2(1280, bulletBase.laserWidth);
            laserCollider = m_gameObject.GetComponent<BoxCollider2D>();
            laserCollider.offset = new Vector2(640, 0);
            laserCollider.size = new Vector2(1280, laserCollider.size.y);
            laserCollider.enabled = false;
        }

        // With no Image, the bullet is drawn by a Spine skeleton on the child "Skeleton"; its
        // MeshRenderer is used for hiding, showing and sorting.
        if (bulletImage == null)
        {
            m_skelAnim = m_trans.Find("Skeleton").gameObject.GetComponent<SkeletonAnimation>();
            bulletRenderer = m_skelAnim.GetComponent<MeshRenderer>();
            bulletRenderer.sortingOrder = Singleton<BulletManager>.instance.GetBulletSortingOrder(bulletBase);
        }

        if (!string.IsNullOrEmpty(bulletBase.animationName))
        {
            PlayAction(bulletBase.animationName);
        }

        //随机旋转
        if (bulletBase.isRandomRotate != 0)
        {

            // Spin speed is drawn between two configured constants. The sign comes from a second
            // random value, and a draw of exactly 0 gives -1.
            m_randomRotateSpeed = UnityEngine.Random.Range(Singleton<ConstConfigBaseManager>.instance.Find(5).Param, Singleton<ConstConfigBaseManager>.instance.Find(6).Param);

            float tmpValue = UnityEngine.Random.Range(-1f, 1f);
            if (tmpValue <= 0)
            {
                m_randomRotateDirection = -1;
            }
            else
            {
                m_randomRotateDirection = 1; 
            }

            m_randomRotateSpeedV3 = new Vector3(0f, 0f, m_randomRotateSpeed * m_randomRotateDirection);
        }

        // Attack, DoAttack and the bounce code play Spine animations only when this is Skeleton.
        if (bulletImage == null)
        {
            this.bulletworkType = BulletWorkType.Skeleton;
        }
        else
        {
            this.bulletworkType = BulletWorkType.Image;
        }
    }

    /// <summary>
    /// Sets the animation on Spine track 1. It needs m_skelAnim, which only skeleton bullets have.
    /// </summary>
    public void PlayAction(string name, bool isLoop = true)
    {
        m_skelAnim.state.SetAnimation(1, name, isLoop);
    }

    /// <summary>
    /// An owner that is neither Monster nor Hero leaves ownerTag unchanged.
    /// </summary>
    public void SetOwner(Character owner)
    {
        this.m_owner = owner;
        if (owner is Monster)
        {
            this.ownerTag = SceneManager.MONSTERTAG;
        }
        else if (owner is Hero)
        {
            this.ownerTag = SceneManager.HEROTAG;
        }
    }

    /// <summary>
    /// Does nothing while a laser is already firing. Lasers get their aim here, because their
    /// collider lies along local x and they are never given a velocity.
    /// </summary>
    public void Attack(Vector3 startPos, Vector3 direction)
    {
        if (this.isLaserWork)
        {
            return;
        }
        m_gameObject.SetActive(true);
        if (bulletType == BulletType.LASER)
        {
            isLaserWork = true;
            ((RectTransform)m_trans).transform.localEulerAngles = new Vector3(0, 0, 90f - Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y)));
            // Pointing left, (-1,0) also gives angle 90 and z 0, so the beam is turned 180 degrees
            // around y to face left.
            if (direction.x < 0)
            {
                ((RectTransform)m_trans).transform.localEulerAngles = new Vector3(0, 180, ((RectTransform)m_trans).transform.localEulerAngles.z);
            }
        }
        // A skeleton bullet with a "ShowOut" intro plays it once and hides its renderer for
        // defaultHideTime. DoAttack runs only after the intro's duration, using the startPos and
        // direction captured at this call.
        if (bulletworkType == BulletWorkType.Skeleton)
        {
            if (Util.CheckHasAnimation(m_skelAnim, "ShowOut"))
            {
                this.PlayAction("ShowOut", false);
                Main.AudioManager.Play(bulletBase.alarmSound);
                // The reveal coroutine runs on an emptyMono component on the bullet's object, and
                // one is added the first time it is needed.
                emptyMono mono = m_gameObject.GetComponent<emptyMono>();
                if (mono == null)
                {
                    mono = m_gameObject.AddComponent<emptyMono>();
                }

                if (bulletRenderer != null)
                {
                    bulletRenderer.enabled = false;
                    mono.StartCoroutine(this.ShowBullet(bulletBase.defaultHideTime));
                }
                float time = m_skelAnim.skeleton.data.FindAnimation("ShowOut").duration;
                FixedUpdateTimer timer = new FixedUpdateTimer(time, 1, () =>
                {
                    this.DoAttack(startPos, direction);
                });
                timer.Start();
            }
            else
            {
                this.DoAttack(startPos, direction);
            }
        }
        else
        {
            this.DoAttack(startPos, direction);
        }
    }

    /// <summary>
    /// Pulses the laser between scale 1 and 1.2 every 0.3 s while its alpha moves between 1 and
    /// 0.8. Each tween's onComplete calls this method again, so once started the pulse keeps going.
    /// </summary>
    void OnLaserTweenEnd()
    {
        if (m_trans.localScale.x >= 1.2f)
        {
            m_trans.DOScale(1, 0.3f).onComplete = OnLaserTweenEnd;
            bulletImage.DOColor(new Color(1, 1, 1, 1f), 0.3f);
        }
        else
        {
            m_trans.DOScale(1.2f, 0.3f).onComplete = OnLaserTweenEnd;
            bulletImage.DOColor(new Color(1, 1, 1, 0.8f), 0.3f);
        }
    }

    /// <summary>
    /// Puts the bullet at startPos and starts its motion. The isWork check covers the delayed call
    /// from Attack reaching a bullet that has since closed.
    /// </summary>
    void DoAttack(Vector3 startPos, Vector3 direction)
    {
        if (!this.isWork)
        {
            return;
        }

        if (m_gameObject == null)
        {
            return;
        }

        m_trans.position = startPos;
        orginY = m_trans.localPosition.y;

        if (bulletImage != null)
        { 
            // Image bullets start fully transparent, and ShowBullet makes them white after
            // defaultHideTime.
            bulletImage.color = new Color(0, 0, 0, 0);
            bulletImage.StartCoroutine(this.ShowBullet(bulletBase.defaultHideTime));
        }

        if (isLaser)
        {
            laserCollider.enabled = true;
        }

        m_Time = 0;
        m_direction = direction;

        // Monster bullets aim at the hero. Hero bullets ask MonsterManager for a target and may
        // get none.
        if (isTrace)
        {
            if (ownerTag == SceneManager.MONSTERTAG)
            {
                m_target = Singleton<SceneManager>.instance.Hero.rectTransfrom.gameObject;
            }
            if (ownerTag == SceneManager.HEROTAG)
            {
                Character target = Singleton<MonsterManager>.instance.FindTraceTarget();
                if (target != null)
                {
                    m_target = target.m_trans.gameObject;
                }
                else
                {
                    m_target = null;
                }
            }

            traceBullet = new TraceBullet(m_trans, m_target);

            // With no target, z -90 turns local up toward world right, so OnUpdate's translate
            // sends the bullet rightward. The return also skips the Idle animation below.
            if (m_target == null)
            {
                ((RectTransform)m_trans).transform.localEulerAngles = new Vector3(0, 0, -90);
                return;
            }

            // A target to the left gets z 90, which points local up to the left; a target to the
            // right gets -90.
            if (m_trans.position.x > m_target.transform.position.x)
            {
                ((RectTransform)m_trans).transform.localEulerAngles = new Vector3(0, 0, 90);
            }
            if (m_trans.position.x < m_target.transform.position.x)
            {
                ((RectTransform)m_trans).transform.localEulerAngles = new Vector3(0, 0, -90);
            }
        }
        else
        {
            // Velocity is direction times speed: direction (0.6,0.8) at speed 10 gives (6,8).
            rigibody.velocity = new Vector2(m_direction.x * moveSpeed, m_direction.y * moveSpeed);

            // OnUpdate adds this to the velocity every frame.
            accSpeed = new Vector2(bulletBase.accSpeedx, bulletBase.accSpeedy);

            // Angle has no sign, so the sign comes from vertical velocity: (6,-8) gives about
            // 53.13 degrees from right, set as -53.13. Lasers keep the aim set in Attack.
            if (bulletBase.IsFollowDirecion == 1 && !isLaser)
            {
                if (rigibody.velocity.y >= 0)
                {
                    m_trans.localEulerAngles = new Vector3(0, 0, Vector2.Angle(Vector2.right, rigibody.velocity));
                }
                else
                {
                    m_trans.localEulerAngles = new Vector3(0, 0, -Vector2.Angle(Vector2.right, rigibody.velocity));
                }
            }
        }

        if (bulletworkType == BulletWorkType.Skeleton)
        {
            if (Util.CheckHasAnimation(m_skelAnim, "Idle"))
            {
                this.PlayAction("Idle", true);
            }
        }
    }

    /// <summary>
    /// Waits the given seconds, then shows the image or renderer and starts the looping idle sound,
    /// which OnClose stops, plus the one-shot fire sound. It stops early if the object no longer
    /// exists.
    /// </summary>
    public IEnumerator ShowBullet(float time)
    {
        yield return new WaitForSeconds(time);

        if (m_gameObject == null)
        {
            yield break;
        }

        if (bulletImage != null)
        { 
            bulletImage.color = Color.white;
        }

        if (bulletRenderer != null)
        {
            bulletRenderer.enabled = true;
        }

        Main.AudioManager.Play(bulletBase.IdleSound, true, null);

        Main.AudioManager.Play(bulletBase.fireSound);
    }

    /// <summary>
    /// Nothing here runs while the bullet is hidden or paused, so trace, laser, explosion and
    /// lifetime timers all halt with it.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (this.IsShow)
        {
            if (isPause)
            {
                return;
            }
            if (isTrace)
            {
                // Tracing bullets move forward along their local up axis at moveSpeed units per
                // second; their rotation sets the heading.
                m_trans.Translate(new Vector3(0, moveSpeed * Time.deltaTime, 0));

                // Re-aims only when the traceDelta countdown reaches zero and trace time is left.
                // With traceDelta 0.2 the target is looked up again about every 0.2 s, the first
                // time 0.2 s after launch.
                if (traceDelta <= 0 && traceTime > 0)
                {
                    if (ownerTag == SceneManager.MONSTERTAG)
                    {
                        m_target = Singleton<SceneManager>.instance.Hero.rectTransfrom.gameObject;
                    }
                    if (ownerTag == SceneManager.HEROTAG)
                    {
                        Character target = Singleton<MonsterManager>.instance.FindTraceTarget();
                        if (target != null)
                        {
                            m_target = target.traceTarget;
                        }
                        else
                        {
                            m_target = null;
                        }
                    }
                    traceBullet.RefreshTarget(m_target);

                    traceBullet.Update();

                    traceDelta = bulletBase.traceDelta;
                }
                traceDelta -= Time.deltaTime;
                traceTime -= Time.deltaTime;

                // A tracing bullet closes when traceTime runs out, even if aliveTime is longer.
                if (traceTime <= 0)
                {
                    this.Close();
                    return;
                }
            }
            else
            {
                // Acceleration is added once per frame and scaled by Time.timeScale, not by
                // deltaTime.
                rigibody.velocity += (accSpeed * Time.timeScale);
          
                if (bulletBase.rotateSpeed > 0)
                {
                    ((RectTransform)m_trans).transform.localEulerAngles += mRotateSpeed * Time.deltaTime * Time.timeScale;
                }

                if (bulletBase.scaleSpeed > 0)
                {
                    ((RectTransform)m_trans).transform.localScale += mScaleSpeed * Time.deltaTime * Time.timeScale;
                }


                if (bulletBase.isRandomRotate != 0)
                {
                    ((RectTransform)m_trans).transform.localEulerAngles += m_randomRotateSpeedV3 * Time.deltaTime * Time.timeScale;
                }

                // After a hit that did not close the bullet, the collider comes back once
                // ReEnableDelta has passed, so the same target can be hit again.
                if (isTmpHideCollider)
                {
                    m_reenableTime -= Time.deltaTime;
                    if (m_reenableTime <= 0)
                    {
                        m_collider.enabled = true;
                        isTmpHideCollider = false;
                    }
                }
            }
            // Laser tick: every laserUpdateTime seconds, each object in laserTarget takes
            // bulletBase.damage. An object found neither by its own instance ID nor by its
            // parent's is skipped.
            if (bulletType == BulletType.LASER)
            {
                laserUpdateTime -= Time.deltaTime;
                if (laserUpdateTime <= 0f)
                {
                    for (int i = 0; i < laserTarget.Count; i++)
                    {
                        int instanceID = laserTarget[i].GetInstanceID();
                        SceneObject obj = Singleton<SceneManager>.instance.Find(instanceID);
                        if (obj == null)
                        {
                            obj = Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(instanceID));
                        }
                        if (obj != null)
                        {
                            (obj as Character).Damage(bulletBase.damage, Character.DamageType.Bullet);
                        }
                    }
                    laserUpdateTime = bulletBase.laserUpdateTime;
                }

                // A non-empty value names the owner's fire point, and the laser is moved onto it
                // every frame. The laser closes if the owner or its transform is gone.
                if (bulletBase.isLaserFollowOwner != string.Empty)
                {
                    if (Owner == null)
                    {
                        Close();
                        return;
                    }
                    if (Owner.m_trans == null)
                    {
                        Close();
                        return;
                    }
                    m_trans.position = Owner.GetFirePointPos(bulletBase.isLaserFollowOwner);

                    // Elements 0 and 1 are added as a local x,y offset whenever the list is not
                    // empty.
                    if (bulletBase.followOwnerOffSet.Count > 0)
                    {
                        m_trans.localPosition += new Vector3(bulletBase.followOwnerOffSet[0], bulletBase.followOwnerOffSet[1], 0);
                    }
                }

            }
            else if (bulletBase.exploreSkillID != 0)
            {
                m_exploreTime -= Time.deltaTime;
                if (m_exploreTime <= 0f)
                {
                   //爆炸子弹需要加载爆炸技能
                    Singleton<SkillManager>.instance.CastSkill(bulletBase.exploreSkillID, this.Owner, false,OnLoadExploreSkill, SkillType.CharacterSkill);
                    m_exploreTime = float.MaxValue;
                }
            }
            // An aliveTime of 0 means no time limit.
            if (bulletBase.aliveTime != 0)
            {
                maliveTime -= Time.deltaTime;
                if (maliveTime <= 0)
                {
                    maliveTime = float.MaxValue;
                    Close();
                }
            }
        }
    }

    /// <summary>
    /// Runs after OnUpdate and physics and overwrites only local y, so x keeps its motion. With
    /// swing 20 and rate 2, after 0.25 s m_Time is 0.5 and y is orginY + 20·sin(0.5), about orginY
    /// + 9.59.
    /// </summary>
    public override void OnLateUpdate()
    {
        base.OnLateUpdate();

        if (bulletBase.swing != 0  && bulletBase.rate != 0)
        {
            m_Time += Time.deltaTime * bulletBase.rate;
            ((RectTransform)m_trans).transform.localPosition = new Vector3(m_trans.localPosition.x, orginY + bulletBase.swing * Mathf.Sin(m_Time), 0);
        }
    }
    /// <summary>
    /// Cuts velocity and acceleration to 10%; Revert multiplies them by 10. One Revert undoes only
    /// one SlowDown: two SlowDowns followed by one Revert leave 10%.
    /// </summary>
    public void SlowDown()
    {
        rigibody.velocity *= 0.1f;
        accSpeed *= 0.1f;

    }

    public void Revert()
    {
        rigibody.velocity *= 10f;
        accSpeed *= 10f;
    }

    /// <summary>
    /// The velocity is saved before it is zeroed so Resume can restore it.
    /// </summary>
    public void Pause()
    {
        orginSpeed = rigibody.velocity;
        rigibody.velocity = Vector2.zero;
        isPause = true;
    }

    /// <summary>
    /// Tracing bullets move by translate, not velocity, so they only need the flag cleared.
    /// </summary>
    public void Resume()
    {
        if (!isTrace)
        {
            rigibody.velocity = orginSpeed;
        }
        isPause = false;
    }

    /// <summary>
    /// Ignores "PickRange" colliders. Hero bullets that touch scene prop items pass them to
    /// SceneMgr and go no further. Everything else goes to the laser or the normal handler.
    /// </summary>
    public void OnTriggerEnter(UnityEngine.Object self, UnityEngine.Object coll)
    {
        if (coll.name == "PickRange")
        {
            return;
        }
      
      
        if (ownerTag == SceneManager.HEROTAG)
        {
            if ((coll as GameObject).tag == SceneManager.SCENEPROPITEM)
            {
                Singleton<SceneMgr>.instance.OnGlodPackageHit(coll as GameObject);
                return;
            }
        }

        if (isLaser)
        {
            LaserBulletCollider(coll);
        }
        else
        {
            NormalBulletCollider(coll);
        }
    }


    /// <summary>
    /// Only lasers track leavers: an opposing hero or monster leaving the beam is taken out of
    /// laserTarget.
    /// </summary>
    public void OnTriggerExit(UnityEngine.Object coll)
    {
        if (coll.name == "PickRange")
        {
            return;
        }


        if (bulletType != BulletType.LASER)
        {
            return;
        }

        string collTag = (coll as GameObject).tag;

        if (collTag == SceneManager.HEROTAG || collTag == SceneManager.MONSTERTAG)
        {
            if (ownerTag != collTag)
            {
                laserTarget.Remove(coll as GameObject);
            }
        }
    }

    /// <summary>
    /// Runs on every physics step while overlapping. Lasers add opposing characters to laserTarget
    /// once each. Normal bullets deal damage on each call, so an overlap keeps hurting, except a
    /// hero whose m_bomb.HPUpRate is above 0, where the method returns.
    /// </summary>
    public void OnTriggerStay(UnityEngine.Object coll)
    {
        string collTag = (coll as GameObject).tag;

        if (coll.name == "PickRange")
        {
            return;
        }

        if (collTag == SceneManager.HEROTAG || collTag == SceneManager.MONSTERTAG)
        {
            if (ownerTag != collTag)
            {
                if (isLaser)
                {
                    if (!laserTarget.Contains(coll as GameObject))
                    {
                        laserTarget.Add(coll as GameObject);
                    }
                }
                else
                {
                    // A child collider's ID may not be registered, so the parent's instance ID
                    // from CharacterManager is tried next.
                    int instanceID = (coll as GameObject).GetInstanceID();

                    SceneObject obj = Singleton<SceneManager>.instance.Find(instanceID);
                    if (obj == null)
                    {
                        obj = Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(instanceID));
                    }
                    if (obj != null)
                    {
                        if (obj is Hero && (obj as Hero).m_bomb.HPUpRate > 0)
                        {
                            if (collTag == SceneManager.SKILLBLOCK)
                            {
                                if (ownerTag != SceneManager.HEROTAG)
                                {
                                    this.Close();
                                }
                            }

                            return;
                        }
                        else
                        {
                            (obj as Character).Damage(bulletBase.damage, Character.DamageType.Bullet);
                        }

                    }
                }
            }
        }


        // Skill blocks close every bullet not fired by the hero.
        if(collTag == SceneManager.SKILLBLOCK)
        {
            if(ownerTag != SceneManager.HEROTAG)
            {
                this.Close();
            }
        }
    }

    private Image bulletImage;
    private MeshRenderer bulletRenderer;

    /// <summary>
    /// Checks run in this order: wear from opposing bullets, pass-through of other bullets and
    /// float items, edge bounce, monster shells, then character hits.
    /// </summary>
    void NormalBulletCollider(UnityEngine.Object coll)
    {
        string collTag = (coll as GameObject).tag;

        // Only bullets with nonzero health can be worn down. With health 30, three hits from
        // bullets doing 10 damage bring it to 0, which casts any explosion skill and closes it.
        if (bulletBase.health != 0 && collTag == "Bullet" && !isLaser)
        {
            // Works because OnLoad registers every bullet with BulletManager under its object's
            // instance ID.
            Bullet bullet = Singleton<BulletManager>.instance.GetBulletByIntanceId(((coll as GameObject).gameObject).GetInstanceID());
            if (bullet != null && bullet.ownerTag != this.ownerTag)
            {
                this.health -= bullet.bulletBase.damage;
                if (bullet.bulletBase.hitEffectID != 0)
                {
                    Singleton<EffectManager>.instance.playEffect(bullet.bulletBase.hitEffectID, m_trans.localPosition, bullet.m_trans.localEulerAngles, true);
                }

                if (bulletBase.hitSound != 0)
                {
                    Main.AudioManager.Play(bulletBase.hitSound);
                }

                if (this.health <= 0)
                {
                    //击中时的爆炸技能
                    if (bulletBase.exploreSkillID != 0)
                    {
                        Singleton<SkillManager>.instance.CastSkill(bulletBase.exploreSkillID, this.Owner, false,OnLoadExploreSkill, SkillType.CharacterSkill);
                        m_exploreTime = float.MaxValue;
                    }
                    this.Close();
                    return;
                }
            }
        }

        // Apart from the wear above, bullets pass through each other.
        if (collTag == SceneManager.BULLET)
        {
            return;
        }

        if (collTag == SceneManager.FLOATITEM)
        {
            return;
        }

        // A bounce flips the part of direction, velocity and acceleration that points into the
        // edge, squashes the bullet to 0.4 on that axis for 0.1 s and plays the matching hit
        // animation before going back to Idle.
        if (collTag == SceneManager.EDGE)
        {
            if (bounesCount != 0)
            {
                m_scaleTween.Pause();

                Main.AudioManager.Play(bulletBase.bounsSound);

                switch (coll.name)
                {
                    case "up":
                        m_direction = new Vector3(m_direction.x, -m_direction.y, 0);
                        rigibody.velocity = new Vector3(rigibody.velocity.x, -rigibody.velocity.y, 0);
                        accSpeed = new Vector3(accSpeed.x, -accSpeed.y, 0);

                        m_scaleTween = m_trans.DOScaleY(0.4f, 0.1f);
                        
                        if (bulletworkType == BulletWorkType.Skeleton)
                        {
                            if (Util.CheckHasAnimation(m_skelAnim, "Hit2"))
                            {
                                this.PlayAction("Hit2",false);
                                float aniTime = m_skelAnim.skeleton.data.FindAnimation("Hit2").duration;
                                FixedUpdateTimer timer = new FixedUpdateTimer(aniTime, 1, () =>
                                {
                                    this.PlayAction("Idle");
                                });
                                timer.Start();
                            }
                        }
                        break;
                    case "bottom":
                        m_direction = new Vector3(m_direction.x, -m_direction.y, 0);
                        accSpeed = new Vector3(accSpeed.x, -accSpeed.y, 0);
                        rigibody.velocity = new Vector3(rigibody.velocity.x, -rigibody.velocity.y, 0);

                        m_scaleTween = m_trans.DOScaleY(0.4f, 0.1f);
                        if (bulletworkType == BulletWorkType.Skeleton)
                        {
                            if (Util.CheckHasAnimation(m_skelAnim, "Hit3"))
                            {
                                this.PlayAction("Hit3",false);
                                float aniTime = m_skelAnim.skeleton.data.FindAnimation("Hit3").duration;
                                FixedUpdateTimer timer = new FixedUpdateTimer(aniTime, 1, () =>
                                {
                                    this.PlayAction("Idle");
                                });
                                timer.Start();
                            }
                        }

                        break;
                    case "left":
                        m_direction = new Vector3(-m_direction.x, m_direction.y, 0);
                        accSpeed = new Vector3(-accSpeed.x, accSpeed.y, 0);
                        rigibody.velocity = new Vector3(-rigibody.velocity.x, rigibody.velocity.y, 0);

                        m_scaleTween = m_trans.DOScaleX(0.4f, 0.1f);

                        if (bulletworkType == BulletWorkType.Skeleton)
                        {
                            if (Util.CheckHasAnimation(m_skelAnim, "Hit1"))
                            {
                                this.PlayAction("Hit1",false);
                                float aniTime = m_skelAnim.skeleton.data.FindAnimation("Hit1").duration;
                                FixedUpdateTimer timer = new FixedUpdateTimer(aniTime, 1, () =>
                                {
                                    this.PlayAction("Idle");
                                });
                                timer.Start();
                            }
                        }
                        // Horizontal bounces also turn the bullet 180 degrees around y so the
                        // sprite faces its new direction.
                        m_trans.localEulerAngles += new Vector3(0, 180, 0);
                        break;
                    case "right":
                        m_direction = new Vector3(-m_direction.x, m_direction.y, 0);
                        accSpeed = new Vector3(-accSpeed.x, accSpeed.y, 0);
                        rigibody.velocity = new Vector3(-rigibody.velocity.x, rigibody.velocity.y, 0);

                        m_scaleTween = m_trans.DOScaleX(0.4f, 0.1f);
                        if (bulletworkType == BulletWorkType.Skeleton)
                        {
                            if (Util.CheckHasAnimation(m_skelAnim, "Hit1"))
                            {
                                this.PlayAction("Hit1",false);
                                float aniTime = m_skelAnim.skeleton.data.FindAnimation("Hit1").duration;
                                FixedUpdateTimer timer = new FixedUpdateTimer(aniTime, 1, () =>
                                {
                                    this.PlayAction("Idle");
                                });
                                timer.Start();
                            }
                        }
                        m_trans.localEulerAngles += new Vector3(0, 180, 0);
                        break;
                }

                // The squash tween is chained back to full scale over 0.2 s.
                if (m_scaleTween != null)
                {
                    m_scaleTween.onComplete += () => { m_scaleTween = m_trans.DOScale(1f, 0.2f); };
                }

                // With bounceCount 2, the first two edge hits bounce, and the third closes the
                // bullet only on an edge whose name contains "_b".
                bounesCount--;
            }
            else
            {
                if (coll.name.Contains("_b") == true)
                {
                    this.Close();
                }
            }
            return;
        }

        // Monster shells stop hero bullets outright.
        if (collTag == SceneManager.MONSTERSHELLTAG && this.ownerTag == SceneManager.HEROTAG)
        {
            this.Close();
            return;
        }

        if (collTag == SceneManager.HEROTAG || collTag == SceneManager.MONSTERTAG)
        {
            if (collTag != ownerTag)
            {
                // While the hero is protecting, the bullet is neither closed nor made to switch
                // its collider off, but the hit effect and the Damage call below still run.
                if (collTag == SceneManager.HEROTAG && Singleton<SceneManager>.instance.Hero.Protecting)
                {
                }
                else
                {
                    if (bulletBase.isHitDisappear == 1)
                    {
                        this.Close();
                    }
                    else 
                    {
                        // Bullets that do not vanish switch their collider off for ReEnableDelta
                        // seconds, and OnUpdate turns it back on.
                        isTmpHideCollider = true;
                        this.m_collider.enabled = false;
                        m_reenableTime = ReEnableDelta;
                    }
                }
                if (bulletBase.hitEffectID != 0)
                {
                    Singleton<EffectManager>.instance.playEffect(bulletBase.hitEffectID,m_trans.localPosition,m_trans.localEulerAngles, true);
                }

              
                // The hit object's instance ID is looked up, then its parent's, as in
                // OnTriggerStay.
                int instanceID =  (coll as GameObject).GetInstanceID();

                SceneObject obj = Singleton<SceneManager>.instance.Find(instanceID);
                if (obj == null)
                {
                    obj = Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(instanceID));
                }
                if (obj != null)
                {
                    // A hero's hit is stronger by the attack rise of its skill (降妖宝杖).
                    float rate = ownerTag == SceneManager.HEROTAG ? 1 + Singleton<SceneManager>.instance.Hero.AtkUp : 1;
                    (obj as Character).Damage(Mathf.RoundToInt(bulletBase.damage * rate), Character.DamageType.Bullet);
                }
            }
        }
    }

    /// <summary>
    /// Seconds a non-vanishing bullet's collider stays off after a hit.
    /// </summary>
    private float ReEnableDelta = 0.5f;
    private bool isTmpHideCollider = false;
    private float m_reenableTime = 0;

    public bool isWork = false;

    /// <summary>
    /// Laser damage is dealt by the timed tick in OnUpdate over laserTarget, not when a collider
    /// enters.
    /// </summary>
    void LaserBulletCollider(UnityEngine.Object coll)
    {
        if (bulletBase.isHitDisappear == 1)
        {
            string collTag = (coll as GameObject).tag;
            if (collTag == SceneManager.HEROTAG || collTag == SceneManager.MONSTERTAG)
            {
                if (ownerTag != collTag)
                {
                }
            }
        }
    }

    /// <summary>
    /// Looks up bulletBase by ID before base.OnLoad runs. The parent layer is chosen by
    /// OverCharacter == 1. The bullet tag is what lets other bullets recognise this one, and
    /// registering by instance ID is what lets GetBulletByIntanceId find it on bullet-versus-bullet
    /// hits.
    /// </summary>
    public override void OnLoad(UnityEngine.Object[] objs)
    {
        bulletBase = Singleton<BulletBaseManager>.instance.Find(ID); 

        base.OnLoad(objs);

        this.m_gameObject.SetActive(false);
        m_trans.SetParent(Singleton<SceneManager>.instance.GetBulletParent(bulletBase.OverCharacter==1));
        m_trans.localScale = Vector3.one;
        this.m_trans.gameObject.tag = SceneManager.BULLET;

        Singleton<BulletManager>.instance.OnBulletLoadCallBack(this.m_trans.gameObject.GetInstanceID(), this);
        
        if (func != null)
        {
            func(this);
        }
    }

    /// <summary>
    /// Called once the explosion skill is loaded: it places the skill at the bullet's position,
    /// plays the explosion sound and closes the bullet.
    /// </summary>
    public void OnLoadExploreSkill(Skill skill)
    {
        (skill as ExploreBullet).SetFirePos(m_trans.position);
        Main.AudioManager.Play(bulletBase.ExploreSound);
        Close();
    }

    /// <summary>
    /// If the object is already gone, only base.OnClose runs. Otherwise the laser and work flags
    /// are reset, the targets cleared, the idle sound stopped and the object hidden before the
    /// bullet goes back to BulletManager under bulletID.
    /// </summary>
    public override void OnClose()
    {
        if (m_gameObject == null)
        {
            base.OnClose();
            return;
        }

        isLaserWork = false;
        this.isWork = false;
        laserTarget.Clear();
        Main.AudioManager.Stop(bulletBase.IdleSound);
        m_gameObject.SetActive(false);
        Singleton<BulletManager>.instance.Recycle(bulletID, this);
    }
}
