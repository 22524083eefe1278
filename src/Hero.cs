/*
 * Controls the player character in battle. It moves the character by drag inside screen borders,
 * fires its normal skill on an attack-speed timer, and takes damage from trigger contact with the
 * monster. OnUpdate counts down timed buffs (attack speed, shield, auto pick) and post-hit
 * protection. The hero owns two bodies: the base skeleton under m_trans and a transform-role body
 * under m_skillTrans, which is loaded asynchronously from OnInit through OnLoadTransformRole.
 * IsTransfrom selects which body movement, animation, tint, blend mode and effects act on, and
 * Transform swaps the bodies along with colliders, fire points, the pick range and bound effects.
 * A Bomb object holds skill state that changes how bullet damage and attack speed are applied in
 * Damage.
 */
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules;
using Spine;
public class Hero : Character
{
    #region Field
    /// <summary>
    /// 上次攻击的时间
    /// </summary>
    private float m_lastAtkTime;

    private RectTransform m_rt;
    /// <summary>
    /// 拾取范围
    /// </summary>
    private CircleCollider2D m_pickRange;
    /// <summary>
    /// Holder of the base body's trigger wrapper; FindRealCollider sets it to m_trans's own game
    /// object.
    /// </summary>
    private GameObject m_collGo;
    private RoleBase transformRoleBase;
    public Transform m_skillTrans;
    private RoleSoundBase m_transformRoleSoundData;
    private GameObject m_SkillskelGo;
    private MeshRenderer m_Skillrender;
    private SkeletonAnimation m_SkillskelAnim;
    private RectTransform m_skillRt;
    /// <summary>
    /// Same role as m_collGo, but for the transform body; set by FindRealCollider with type 2.
    /// </summary>
    private GameObject m_skillCollGo;
    private Collider2DToSobj m_skillCollider;

    private bool m_isAttackSpeedUp = false;
    /// <summary>
    /// Seconds left on the attack speed buff; only counted down while m_isAttackSpeedUp is true.
    /// </summary>
    private float m_atkUpTime;
    /// <summary>
    /// 保护状态
    /// </summary>
    private bool m_isShield;
    private float m_shieldTime;
    /// <summary>
    /// 自动拾取状态
    /// </summary>
    private bool m_isAutoPick;
    /// <summary>
    /// Seconds left on auto pick; SetAutoPick overwrites this starting value, and it is only
    /// counted down while m_isAutoPick is true.
    /// </summary>
    private float m_autoPickTime=0.1f;

    /// <summary>
    /// Buff effects kept by BindEffect so OnUpdate can flash them near expiry and ReBindEffect can
    /// move them to the active body.
    /// </summary>
    private Effect shieldEffect;
    private Effect ironEffect;
    private Effect atkUpEffect;

    private SkeletonGhost m_ghost;

    /// <summary>
    /// Default protection length; OnInit replaces it with the Param of const config 3.
    /// </summary>
    float PROTECTIONTIME = 2f;
    /// <summary>
    /// Length of the dark-red hit flash that opens each protection period.
    /// </summary>
    float DAMAGEFLASGTIME = 0.5f;
    /// <summary>
    /// 保护时效
    /// </summary>
    private float m_protectionTime;
    /// <summary>
    /// 受伤闪烁
    /// </summary>
    private float m_damageFlashTime;
    /// <summary>
    /// Skill state; OnUpdate re-creates it from SkillMgr.CurrentSkill if it is null.
    /// </summary>
    public Bomb m_bomb;
    /// <summary>
    /// 濒死阶段碰到怪的次数
    /// </summary>
    private int m_dyingHitCount;

    public Collider2D m_collider2D;
    public Collider2D m_skillCollider2D;

    private Border m_border;
    /// <summary>
    /// 怒气增幅
    /// </summary>
    public float AtkUp
    {
        get { return m_bomb.AtkUpRate; }
    }
    public bool Shield
    {
        get { return m_isShield; }
    }
    public bool AutoPick
    {
        get { return m_isAutoPick; }
    }
    public bool Protecting
    {
        get { return m_protectionTime > 0f; }
    }

    /// <summary>
    /// Clamp bounds for the active body's anchored position, centred on zero. CalcBorder sets them
    /// and edge triggers in OnEnter move them.
    /// </summary>
    private struct Border
    {
        public float TOP;
        public float BOTTOM;
        public float LEFT;
        public float RIGHT;
    }

    /// <summary>
    /// 当前使用的皮肤
    /// </summary>
    public RectTransform rectTransfrom
    {
        // Returns the RectTransform of whichever body is currently shown; movement and edge
        // capture go through it.
        get
        {
            if (IsTransfrom)
            {
                return m_skillRt;
            }
            else
            {
                return m_rt;
            }
        }
    }
    public Character Target
    {
        get
        {
            // Lazily cached from SceneManager.Monster the first time it is read.
            if (target == null)
            {
                target = Singleton<SceneManager>.instance.Monster;
            }
            return target;
        }

    }

    public bool IsTransfrom
    {
        get
        {
            // Until OnLoadTransformRole has run, m_skillTrans is null, so the hero counts as
            // untransformed.
            if (m_skillTrans == null)
            {
                return false;
            }
            return m_skillTrans.gameObject.activeSelf;
        }

    }

    #endregion


    #region Function for Logic


    public override void OnInit()
    {
        // Assigned before base.OnInit so the ID is already in place while the base class
        // initialises.
        m_charaterID = ID;
        base.OnInit();
        CalcBorder();
        // The config value replaces the field default of 2 seconds.
        PROTECTIONTIME = Singleton<ConstConfigBaseManager>.instance.Find(3, -1, -1, -1).Param;
        m_rt = m_gameObject.GetComponent<RectTransform>();
        m_rt.localEulerAngles = Vector2.zero;
        m_rt.localPosition = Vector2.zero;
        m_rt.localScale = Vector2.one;

        // Negative start time so the first Attack call passes the attack-speed gate.
        m_lastAtkTime = -1;

        //变形信息
        transformRoleBase = Singleton<RoleBaseManager>.instance.Find(SingletonManager<UserMgr>.instance.CurTransformRoleID, -1, -1, -1);
        //显示玩家的血值
        SingletonWindow<BattleWindow>.instance.SetHeroHP(CurrentHP, MaxHP);

        //创建拾取范围
        CreatePickRange();

        //残影
        m_ghost = m_skelGo.AddComponent<SkeletonGhost>();
        // Ghosting stays off until EnterDyingState turns it on.
        m_ghost.sortWithDistanceOnly = false;
        m_ghost.ghostingEnabled = false;

        // Type 1 selects the base body, so m_collGo becomes m_trans's own game object; the box
        // collider is then sized and offset from HeroCollidingBase looked up by ID.
        FindRealCollider(m_trans, 1);
        if (m_collGo != null)
        {
            m_collider = m_collGo.GetComponent<Collider2DToSobj>();
            m_collider.RegisterTriggerEnterFunc(OnEnter);
            m_collider.RegisterTriggerExitFunc(OnExit);
            HeroCollidingBase heroCollidingBase = Singleton<HeroCollidingBaseManager>.instance.Find(ID, -1, -1, -1);
            BoxCollider2D boxCollider2D = m_collider.GetComponent<BoxCollider2D>();
            boxCollider2D.size = new Vector2(heroCollidingBase.width, heroCollidingBase.height);
            boxCollider2D.offset = new Vector2(heroCollidingBase.x, heroCollidingBase.y);
        }
        m_bomb = new Bomb(SingletonManager<SkillMgr>.instance.CurrentSkill);
        m_collider2D = m_gameObject.GetComponent<Collider2D>();

        // Loads the transform role asynchronously; m_skillTrans and its parts stay null until
        // OnLoadTransformRole runs.
        Singleton<SceneManager>.instance.LoadRole(SingletonManager<UserMgr>.instance.CurTransformRoleID, OnLoadTransformRole);
    }

    private void OnEnter(UnityEngine.Object self, UnityEngine.Object obj)
    {
        // While the monster is in StatePreDying and the scene has not yet entered dying state, all
        // contacts are ignored.
        if (Singleton<SceneManager>.instance.Monster.state == State.StatePreDying && !Singleton<SceneManager>.instance.IsDyingState)
        {
            return;
        }
        string tag = (obj as GameObject).tag;
        if (tag == SceneManager.MONSTERTAG || tag == SceneManager.MONSTERSHELLTAG || tag == SceneManager.MONSTERDYING)
        {
            // In dying state, contacts only count hits; OnExit turns them into a report to
            // DyingControl, and no rush damage is taken.
            if (Singleton<SceneManager>.instance.IsDyingState)
            {
                m_dyingHitCount++;
                return;
            }
            Damage(Singleton<SceneManager>.instance.Monster.RushDamage, DamageType.Rush);
        }
        else if (tag == SceneManager.EDGE)
        {
            // Touching a named edge stores the current position as that side's border, so
            // checkTargetPos then stops the hero there. For example, hitting "right" at x=500
            // makes RIGHT 500.
            switch ((obj as GameObject).name)
            {
                case "up":
                    m_border.TOP = rectTransfrom.anchoredPosition.y;
                    break;
                case "bottom":
                    m_border.BOTTOM = rectTransfrom.anchoredPosition.y;
                    break;
                case "left":
                    m_border.LEFT = rectTransfrom.anchoredPosition.x;
                    break;
                case "right":
                    m_border.RIGHT = rectTransfrom.anchoredPosition.x;
                    break;
            }
        }
    }
    private void OnExit(UnityEngine.Object obj)
    {
        string tag = (obj as GameObject).tag;
        // Reports at most one hit per exit from a dying monster collider, no matter how many
        // enters were counted, and only while the dying sequence is still running.
        if (tag == SceneManager.MONSTERDYING && m_dyingHitCount > 0 && Singleton<SceneManager>.instance.IsDyingState && !Singleton<DyingControl>.instance.isOver)
        {
            m_dyingHitCount = 0;
            Singleton<DyingControl>.instance.HitMonster();
        }
    }

    public override void BeginFight()
    {
        base.BeginFight();

        PlayAction("Attack", true);
    }

    /// <summary>
    /// Type 1 fills m_collGo and any other value fills m_skillCollGo, in both cases with the passed
    /// transform's own game object.
    /// </summary>
    private void FindRealCollider(Transform trans, int type)
    {
        if (type == 1)
        {
            m_collGo = trans.gameObject;
        }
        else
        {
            m_skillCollGo = trans.gameObject;
        }
    }

    /// <summary>
    /// 创建拾取范围
    /// </summary>
    private void CreatePickRange()
    {
        // Child trigger tagged PickGold that follows whichever body the pick range is parented to;
        // Transform re-parents it.
        GameObject go = new GameObject();
        go.name = "PickRange";
        go.tag = "PickGold";
        go.transform.SetParent(m_trans);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        m_pickRange = go.AddComponent<CircleCollider2D>();
        m_pickRange.isTrigger = true;
        // Base radius of 80; SetAutoPick raises it to 250 and OnUpdate restores 80 when auto pick
        // expires.
        m_pickRange.radius = 80f;
        // A zero-gravity Rigidbody2D lets the trigger report contacts without the child falling.
        Rigidbody2D rig = go.AddComponent<Rigidbody2D>();
        rig.gravityScale = 0;
    }
    public override void OnUpdate()
    {
        // Pressing E enters the dying-state visuals directly, whatever the current state.
        if(Input.GetKeyDown(KeyCode.E))
        {
            EnterDyingState();
        }
        // Nothing below runs during StateShowOut, including attacking, buff timers and
        // base.OnUpdate.
        if (state == State.StateShowOut)
        {
            return;
        }
        Attack();

        //炸弹状态
        if (m_bomb != null)
        {
            m_bomb.Update();
        }
        else
        {
            m_bomb = new Bomb(SingletonManager<SkillMgr>.instance.CurrentSkill);
        }
        //攻速增加状态
        if (m_isAttackSpeedUp)
        {
            m_atkUpTime -= Time.deltaTime;

            // Once 3 seconds or less remain, the effect's flash follows |sin(t·3π)|, which gives
            // one pulse every 1/3 second.
            if (m_atkUpTime - 3f < float.Epsilon && atkUpEffect != null)
            {
                (atkUpEffect as SkeletonEffect).SetEffectFlash(Mathf.Abs(Mathf.Sin(m_atkUpTime * Mathf.PI * 3f)));
            }

            // On expiry the attack interval returns to m_attackSpeedMax, which also discards any
            // change Damage made through the bomb.
            if (m_atkUpTime < float.Epsilon)
            {
                m_isAttackSpeedUp = false;
                m_attackSpeed = m_attackSpeedMax;
            }
        }

        if (m_isShield)
        {
            m_shieldTime -= Time.deltaTime;

            if (m_shieldTime - 3f < float.Epsilon && shieldEffect != null)
            {
                (shieldEffect as SkeletonEffect).SetEffectFlash(Mathf.Abs(Mathf.Sin(m_shieldTime * Mathf.PI * 3f)));
            }

            if (m_shieldTime < float.Epsilon)
            {
                // Restores the normal colour when the shield ends.
                SkeletonTint(Color.white);
                m_isShield = false;
            }
        }

        if (m_isAutoPick)
        {
            m_autoPickTime -= Time.deltaTime;

            if (m_autoPickTime - 3f < float.Epsilon && ironEffect != null)
            {
                (ironEffect as SkeletonEffect).SetEffectFlash(Mathf.Abs(Mathf.Sin(m_autoPickTime * Mathf.PI * 3f)));
            }
            if (m_autoPickTime < float.Epsilon)
            {
                // Restores the base radius set in CreatePickRange.
                m_pickRange.radius=80f;
                m_isAutoPick = false;
            }
        }

        if (m_protectionTime > float.Epsilon)
        {
            m_protectionTime -= Time.deltaTime;
            m_damageFlashTime -= Time.deltaTime;

            //瞬间受伤闪烁
            if (m_damageFlashTime > float.Epsilon)
            {
                // Elapsed flash time ×10 is rounded. Right after a hit it rounds to 0, which is
                // even, so a dark-red tint is set. Once about 0.1 s has passed it rounds to 1,
                // which sets plain red and zeroes the flash time, so the flash ends after one
                // switch.
                if (Mathf.RoundToInt((DAMAGEFLASGTIME - m_damageFlashTime) * 10) % 2 == 0)
                {
                    SkeletonTint(new Color(0.9f, 0.1f, 0.1f));
                }
                else
                {
                    SkeletonTint(Color.red);
                    m_damageFlashTime = 0f;
                }
            }
            else if (m_protectionTime < (PROTECTIONTIME - DAMAGEFLASGTIME))
            {
                SkeletonTint(new Color(1f, 1f, 1f, 0.3f));
            }

            // The last frame of protection restores full white.
            if (m_protectionTime < float.Epsilon)
            {
                SkeletonTint(Color.white);
            }

        }
        base.OnUpdate();
    }

    /// <summary>
    /// Tints the active body; the transform body is tinted directly through its Spine skeleton.
    /// </summary>
    public override void SkeletonTint(Color color)
    {
        if (!IsTransfrom)
        {

            base.SkeletonTint(color);
        }
        else
        {
            m_SkillskelAnim.Skeleton.SetColor(color);
        }
    }
    /// <summary>
    /// 计算边界
    /// </summary>
    void CalcBorder()
    {
        // Borders are half the panel reference size on each side of zero. For example, with a
        // 1280×720 reference they are ±640 and ±360.
        float halfWidth = Singleton<PanelManager>.instance.RefWidth / 2f;
        float halfHeight = Singleton<PanelManager>.instance.RefHeight / 2f;
        m_border.TOP = halfHeight;
        m_border.RIGHT = halfWidth;
        m_border.LEFT = -halfWidth;
        m_border.BOTTOM = -halfHeight;

    }

    //检查立绘位置，防止出界
    Vector2 checkTargetPos(Vector2 pos)
    {
        // Each axis is clamped on its own, so a point past a corner is moved onto that corner.
        if (pos.y > m_border.TOP)
        {
            pos = new Vector2(pos.x, m_border.TOP);
        }
        if (pos.x > m_border.RIGHT)
        {
            pos = new Vector2(m_border.RIGHT, pos.y);
        }
        if (pos.x < m_border.LEFT)
        {
            pos = new Vector2(m_border.LEFT, pos.y);
        }
        if (pos.y < m_border.BOTTOM)
        {
            pos = new Vector2(pos.x, m_border.BOTTOM);
        }
        return pos;
    }
    /// <summary>
    /// 手指滑动移动立绘
    /// </summary>
    /// <param name="dtV2">滑动的数值</param>
    public void MoveByDrag(Vector2 dtV2)
    {
        // No movement while the bomb reports Prevent.
        if (m_bomb.Prevent)
        {
            return;
        }
        // Drags longer than 200 units in one call are logged and dropped rather than applied.
        if (dtV2.magnitude > 200)
        {
            Util.Log("角色要开闪现了!~");
            return;
        }
        // Drag is scaled by 1.3; for example, (10, 0) moves the body 13 units right before the
        // border clamp.
        float rate = 1.3f;
        if (rectTransfrom != null)
        {
            rectTransfrom.anchoredPosition += dtV2 * rate;
            Vector2 targetPos = checkTargetPos(rectTransfrom.anchoredPosition);
            rectTransfrom.anchoredPosition = targetPos;
        }
    }
    /// <summary>
    /// 立绘跟随手指位置
    /// </summary>
    /// <param name="pos">目标位置</param>
    public void MoveFollowFinger(Vector2 pos)
    {
        if (rectTransfrom != null)
        {
            // Sets the position directly with no border clamp, unlike MoveByDrag.
            rectTransfrom.anchoredPosition = pos;
        }
    }

    public override void Attack()
    {
        // A role with NormalSkill 0 never attacks.
        if (roleBase.NormalSkill == 0)
        {
            return;
        }
        if (m_bomb != null)
        {
            // While the bomb's AnotherBullet mode is on, it replaces the normal attack and skips
            // the timer entirely.
            if (m_bomb.AnotherBullet)
            {
                m_bomb.AnotherBulletAtk(this);
                return;
            }
        }
        float curTime = Time.timeSinceLevelLoad;
        // m_attackSpeed is the minimum interval in seconds between casts, measured on
        // timeSinceLevelLoad.
        if ((curTime - m_lastAtkTime) < m_attackSpeed)
        {
            return;
        }
        m_lastAtkTime = curTime;
        Singleton<SkillManager>.instance.CastSkill(roleBase.NormalSkill, this, false, null, SkillType.CharacterSkill);
        Main.AudioManager.Play(m_soundData.Attack);
    }

    public override void PlayAction(string name, bool isLoop, float actionTime = 0)
    {
        if (!IsTransfrom)
        {
            // Plays on track 1 of whichever skeleton is active. Running coroutines are stopped and
            // blend mode reset to Normal before a non-looping, non-Death animation schedules
            // OnPlayActionEnd for its end time.
            TrackEntry trackEntry = m_skelAnim.state.SetAnimation(1, name, isLoop);
            if (emptymono != null)
            {
                emptymono.StopAllCoroutines();
                SkeletonBlendMode(BlendMode.Normal);
            }
            if (!isLoop)
            {
                if (name != "Death")
                {
                    emptymono.StartCoroutine(OnPlayActionEnd(trackEntry.AnimationEnd));
                }
            }
        }
        else
        {
            // Same steps as the base-body branch, applied to the transform skeleton.
            TrackEntry trackEntry = m_SkillskelAnim.state.SetAnimation(1, name, isLoop);
            if (emptymono != null)
            {
                emptymono.StopAllCoroutines();
                SkeletonBlendMode(BlendMode.Normal);
            }
            if (!isLoop)
            {
                if (name != "Death")
                {
                    emptymono.StartCoroutine(OnPlayActionEnd(trackEntry.AnimationEnd));
                }
            }
        }
    }

    public override void ClearAction()
    {
        base.ClearAction();
    }

    /// <summary>
    /// Writes the blend mode into each slot's Data for the active skeleton; it does nothing if that
    /// skeleton is not set yet.
    /// </summary>
    public override void SkeletonBlendMode(BlendMode mode)
    {
        if (IsTransfrom)
        {
            if (m_SkillskelAnim == null)
            {
                return;
            }
            for (int i = 0; i < m_SkillskelAnim.Skeleton.Slots.Count; i++)
                m_SkillskelAnim.Skeleton.Slots.Items[i].Data.BlendMode = mode;
        }
        else
        {
            if (m_skelAnim == null)
            {
                return;
            }
            for (int i = 0; i < m_skelAnim.Skeleton.Slots.Count; i++)
                m_skelAnim.Skeleton.Slots.Items[i].Data.BlendMode = mode;
        }
    }

    public void DoBomb()
    {
        m_bomb.Do();
    }

    public void PlaySkillSound()
    {
        Main.AudioManager.Play(m_soundData.PreSkill);
        Main.AudioManager.Play(m_soundData.Skill);
    }
    public void BindEffect(Effect effect, FloatItem.FloatItemType m_type)
    {
        // Parents the effect to the active body at its origin. Shield effects are offset to (-8,
        // 20, 0), and the three buff types are remembered for flashing and re-binding.
        GameObject eff = effect.gameObject;
        if (!IsTransfrom)
        {
            eff.transform.SetParent(m_trans);
        }
        else
        {
            eff.transform.SetParent(m_skillTrans);
        }
        eff.transform.localPosition = Vector3.zero;
        if (m_type == FloatItem.FloatItemType.Shield)
        {
            eff.transform.localPosition = new Vector3(-8, 20, 0);
            shieldEffect = effect;
        }
        if (m_type == FloatItem.FloatItemType.Iron)
        {
            ironEffect = effect;
        }
        if (m_type == FloatItem.FloatItemType.AtkUp)
        {
            atkUpEffect = effect;
        }
    }

    /// <summary>
    /// Moves every remembered buff effect onto the body that IsTransfrom currently selects;
    /// Transform calls it after switching bodies.
    /// </summary>
    public void ReBindEffect()
    {
        if (IsTransfrom)
        {
            if (shieldEffect != null)
            {
                shieldEffect.transform.SetParent(m_skillTrans);
            }
            if (ironEffect != null)
            {
                ironEffect.transform.SetParent(m_skillTrans);
            }
            if (atkUpEffect != null)
            {
                atkUpEffect.transform.SetParent(m_skillTrans);
            }
        }
        else
        {
            if (shieldEffect != null)
            {
                shieldEffect.transform.SetParent(m_trans);
            }
            if (ironEffect != null)
            {
                ironEffect.transform.SetParent(m_trans);
            }
            if (atkUpEffect != null)
            {
                atkUpEffect.transform.SetParent(m_trans);
            }
        }
    }
    public override void Damage(int value, DamageType type = DamageType.Bullet, bool isShine = true)
    {
        // No damage or healing of any kind is applied while the scene is in dying state.
        if (Singleton<SceneManager>.instance.IsDyingState)
        {
            return;
        }
        int oldHP = CurrentHP;
        // With an HP-up bomb, a positive bullet hit becomes the negative of value·HPUpRate/100,
        // rounded. For example, 40 at rate 50 becomes -20.
        if (m_bomb.HPUpRate > 0 && type == DamageType.Bullet && value > 0)
        {
            value = -System.Convert.ToInt32((Mathf.Round(value * m_bomb.HPUpRate / 100f)));
        }
        // An attack-speed bomb counts the bullet through Add and shortens the attack interval by
        // AtkSpUpRate percent. Non-negative bullet values are then zeroed, while a negative value
        // from the step above passes through.
        if (m_bomb.IsAtkSpUp && type == DamageType.Bullet)
        {
            m_bomb.Add();
            m_attackSpeed = m_attackSpeedMax * (1f - m_bomb.AtkSpUpRate / 100f);
            if (value >= 0)
            {
                value = 0;
            }
        }
        base.Damage(value);
        // UI and reactions fire only when HP actually changed. A loss starts the red flash and a
        // fresh protection period, and HP below half of MaxHP floats an HpAdd item.
        if (oldHP != CurrentHP)
        {
            SingletonWindow<BattleWindow>.instance.SetHeroHP(CurrentHP, MaxHP);
            if (oldHP > CurrentHP)
            {
                SkeletonTint(Color.red);
                m_protectionTime = PROTECTIONTIME;
                m_damageFlashTime = DAMAGEFLASGTIME;
            }
            if (CurrentHP < MaxHP / 2)
            {
                Singleton<FloatItemManager>.instance.Float(FloatItemID.HpAdd);
            }
        }

        // Death triggers only on the drop from positive HP to zero or below, during a fight,
        // outside dying state.
        if (oldHP > 0 && CurrentHP <= 0 && Singleton<SceneManager>.instance.Fighting && !Singleton<SceneManager>.instance.IsDyingState)
        {
            Dead();
        }
    }

    public override void Dead()
    {
        Main.AudioManager.Play(m_soundData.Death);
        base.Dead();
    }
    public override void OnLoad(Object[] objs)
    {
        // After the base load, the body is placed at a fixed starting anchored position.
        base.OnLoad(objs);
        (m_trans as RectTransform).anchoredPosition = new Vector2(-325f, 135f);
    }

    public void OnLoadTransformRole(Object[] objs)
    {
        // Builds the transform body from objs[0] under the scene parent, at the hero's position,
        // with its "Skeleton" child scaled by the role's Scale.
        m_skillTrans = (GameObject.Instantiate(objs[0]) as GameObject).transform;
        m_skillTrans.name = transformRoleBase.RoleID.ToString();
        m_skillRt = m_skillTrans.GetComponent<RectTransform>();
        m_skillTrans.transform.SetParent(Singleton<SceneManager>.instance.Parent);
        m_skillTrans.localPosition = m_trans.localPosition;
        m_skillTrans.localScale = Vector3.one;
        m_skillTrans.localEulerAngles = Vector3.zero;
        //变形角色需要设置另外设置缩放
        m_skillTrans.Find("Skeleton").localScale = new Vector3(transformRoleBase.Scale, transformRoleBase.Scale);
        // Copies the hero's tag to the transform body, then has CharacterManager tag its 2D
        // colliders with it.
        m_skillTrans.gameObject.tag = m_trans.gameObject.tag;
        Singleton<CharacterManager>.instance.TagTheCollider2d(m_skillTrans.gameObject, m_skillTrans.gameObject.tag);

        m_transformRoleSoundData = Singleton<RoleSoundBaseManager>.instance.Find(SingletonManager<UserMgr>.instance.CurTransformRoleID, -1, -1, -1);

        m_SkillskelGo = m_skillTrans.Find("Skeleton").gameObject;
        m_Skillrender = m_SkillskelGo.GetComponent<MeshRenderer>();
        m_SkillskelAnim = m_SkillskelGo.GetComponent<SkeletonAnimation>();

        FindRealCollider(m_skillTrans, 2);
        if (m_skillCollGo != null)
        {
            m_skillCollider = m_skillCollGo.AddComponent<Collider2DToSobj>();
            m_skillCollider.RegisterTriggerEnterFunc(OnEnter);
            m_skillCollider.RegisterTriggerExitFunc(OnExit);
            // The transform body's box collider uses the colliding config of the transform role ID
            // instead of the hero ID.
            HeroCollidingBase skillCollidingBase = Singleton<HeroCollidingBaseManager>.instance.Find(SingletonManager<UserMgr>.instance.CurTransformRoleID, -1, -1, -1);
            BoxCollider2D skillBoxCollider2D = m_skillCollider.GetComponent<BoxCollider2D>();
            skillBoxCollider2D.size = new Vector2(skillCollidingBase.width, skillCollidingBase.height);
            skillBoxCollider2D.offset = new Vector2(skillCollidingBase.x, skillCollidingBase.y);
        }

        m_skillCollider2D = m_skillTrans.gameObject.GetComponent<Collider2D>();
        m_Skillrender.sortingOrder = Singleton<SceneManager>.instance.HeroSortingOrder;
        // Deactivated last, so IsTransfrom stays false until Transform is called.
        m_skillTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// 变身
    /// </summary>
    public void Transform()
    {
        // Borders are reset first, which drops any edge limits captured in OnEnter for the
        // previous body.
        CalcBorder();
        if (IsTransfrom)
        {
            // Switching back to the base body: the pick range and fire points return to m_trans,
            // and the hero takes over the transform body's position. Once m_skillTrans is
            // deactivated, IsTransfrom reads false, so the later PlayAction and tint act on the
            // base skeleton.
            m_pickRange.transform.SetParent(m_trans);
            m_pickRange.transform.localPosition = Vector3.zero;
            m_firePoint.Clear();
            FindFirePoint(m_trans);
            m_trans.localPosition = m_skillTrans.localPosition;
            m_SkillskelGo.SetActive(false);
            m_skillCollider.enabled = false;
            m_skelGo.SetActive(true);
            m_collider.enabled = true;
            m_skillTrans.gameObject.SetActive(false);
            m_collider2D.enabled = true;
            m_skillCollider2D.enabled = false;
            PlayAction("Attack", true);

            // Const config 4 holds the effect ID played on each switch; 0 means no effect.
            if (Singleton<ConstConfigBaseManager>.instance.Find(4, -1, -1, -1).Param != 0)
            {
                Singleton<EffectManager>.instance.playEffect((int)Singleton<ConstConfigBaseManager>.instance.Find(4, -1, -1, -1).Param, false, 0f, (effect) =>
                {
                    effect.transform.SetParent(m_trans);
                    effect.transform.localPosition = Vector3.zero;
                });
            }
            Main.AudioManager.Play(m_soundData.Sprint);//结束变身音效，也没有底层音效播放
            Main.AudioManager.Stop(m_soundData.SprintLastSound);//停止持续的声音
        }
        else
        {
            // Switching to the transform body: fire points and the pick range move to m_skillTrans
            // at the hero's position. Activating it flips IsTransfrom to true before Idle is
            // played on the transform skeleton.
            m_firePoint.Clear();
            FindFirePoint(m_skillTrans);
            m_pickRange.transform.SetParent(m_skillTrans);
            m_pickRange.transform.localPosition = Vector3.zero;
            m_skillTrans.transform.localPosition = m_trans.localPosition;
            m_skillTrans.gameObject.SetActive(true);
            m_SkillskelGo.SetActive(true);
            m_skillCollider.enabled = true;
            m_skelGo.SetActive(false);
            m_collider.enabled = false;
            m_collider2D.enabled = false;
            m_skillCollider2D.enabled = true;
            PlayAction("Idle", true);

            if (Singleton<ConstConfigBaseManager>.instance.Find(4, -1, -1, -1).Param != 0)
            {
                Singleton<EffectManager>.instance.playEffect((int)Singleton<ConstConfigBaseManager>.instance.Find(4, -1, -1, -1).Param, false, 0f, (effect) =>
                {
                    effect.transform.SetParent(m_skillTrans);
                    effect.transform.localPosition = Vector3.zero;
                });
            }
            Main.AudioManager.Play(m_soundData.Sprint);//开始变身听音效
            Main.AudioManager.Play(m_soundData.SprintLastSound, true); // 持续音效
        }
        // Tint and effect re-binding run after the switch so they apply to the newly active body.
        SkeletonTint(Color.white);
        ReBindEffect();
    }

    /// <summary>
    /// 进入濒死状态
    /// </summary>
    public void EnterDyingState()
    {
        // The hero always enters dying state in the base body; protection is cleared, the bomb
        // broken, scale reset and ghost trails turned on.
        if (IsTransfrom)
        {
            Transform();
        }
        m_protectionTime = 0f;
        m_bomb.Break();
        m_rt.localScale = Vector3.one;
        SkeletonTint(Color.white);
        m_ghost.ghostingEnabled = true;
    }
    /// <summary>
    /// 退出濒死状态
    /// </summary>
    public void ExitDyingState()
    {
        SkeletonTint(Color.white);
        // Turns off the ghost trails that EnterDyingState enabled.
        m_ghost.ghostingEnabled = false;
    }

    //攻速增加
    public void SetAtkSpUp(int rate, float time)
    {
        m_isAttackSpeedUp = true;
        // For example, rate 30 with m_attackSpeedMax 1.0 gives a 0.7-second interval until
        // m_atkUpTime runs out.
        m_attackSpeed = m_attackSpeedMax * (1f - rate / 100f);
        m_atkUpTime = time;
    }

    public void SetShield(float time)
    {
        m_isShield = true;
        m_shieldTime = time;
    }

    public void SetAutoPick(float time)
    {
        m_isAutoPick = true;
        m_autoPickTime = time;
        // Widens pickup from 80 to 250 until OnUpdate's timer ends.
        m_pickRange.radius = 250f;
    }

    public void Relive()
    {
        // Returns to the base body before restoring health through SetHealth(100f) and refreshing
        // the HP bar.
        if (IsTransfrom)
        {
            Transform();
        }
        m_bomb.Break();
        SetHealth(100f);
        SingletonWindow<BattleWindow>.instance.SetHeroHP(CurrentHP, MaxHP);
        // Idle is chosen for the transform body and Attack for the base body, matching what
        // Transform plays for each.
        if (IsTransfrom)
        {
            PlayAction("Idle", true);
        }
        else
        {
            PlayAction("Attack", true);
        }
    }
    #endregion



}
