/*
 * Applies repeated contact damage to a hero touching this scene skill. Start checks the configured
 * damage, interval and collider, then makes the collider a trigger, adds a gravity-free
 * Rigidbody2D and places the object; any failed check stops setup there. Entering hits the hero
 * and remembers it. Staying hits it again whenever Update has ended the cooldown. Leaving by that
 * same hero clears both the cooldown and the remembered hero.
 */
using UnityEngine;

public class StaticSceneSkill : SceneSkill
{
    private Collider2D m_collider;

    [Header("碰撞伤害")]
    public int CrushDamage;
    [Header("伤害受伤间隔")]
    public float DamageDelta;

    bool isCD;
    float m_cdTime = 0;

    Hero m_hero;

    //场景生成技能的位置
    [Header("生成位置,LocalPosition")]
    public Vector3 Position;

    void Start()
    {
        if (CrushDamage == 0)
        {
            //请把碰撞伤害配好！
            Util.LogError("{0} crashDamage is 0", SceneSkillID);
            return;
        }

        if (DamageDelta == 0)
        {
            //请把伤害间隔配好!
            Util.LogError("{0} DamageDelta is 0", SceneSkillID);
            return;
        }

        //获取碰撞体
        m_collider = gameObject.GetComponent<Collider2D>();
        if (m_collider == null)
        {
            Util.LogError("Scene Skill {0} can't Find Collider Component", SceneSkillID);
            return;
        }

        m_collider.isTrigger = true;

        //获取刚体
        var rigidBody = gameObject.AddComponent<Rigidbody2D>();

        rigidBody.gravityScale = 0;

        //设置父物体
        transform.SetParent(Singleton<SceneMgr>.instance.Parent.parent);

        //设置位置
        transform.localPosition = Position;
        transform.localScale = Vector3.one;
        //其他数据初始化
        isCD = false;
    }

    void Update()
    {
        if (isCD)
        {
            m_cdTime -= Time.deltaTime;
            if (m_cdTime <= 0)
            {
                // Parking the timer at MaxValue stops it counting further until the next hit sets
                // it to DamageDelta again.
                m_cdTime = float.MaxValue;
                isCD = false;
            }
        }
    }


    void OnTriggerEnter2D(Collider2D coll)
    {
        //在cd中
        if (isCD)
        {
            return;
        }
        //碰到了玩家
        if (coll.gameObject.tag == SceneManager.HEROTAG)
        {
            //获取碰撞到的物体
            int instanceID = coll.gameObject.GetInstanceID();
            var target = Singleton<SceneManager>.instance.Find(instanceID);
            // The collider may sit on a child object, so the lookup falls back to the parent's
            // instance ID.
            if (target == null)
            {
                target = Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(instanceID));
            }
            if (target != null)
            {
                if (target is Hero)
                { 
                    //造成伤害
                    (target as Hero).Damage(CrushDamage, Character.DamageType.Bullet,true);

                    m_hero = target as Hero;

                    //重置冷却时间
                    isCD = true;
                    m_cdTime = DamageDelta;
                }
            }
        }
    }

    /// <summary>
    /// Damages the remembered hero, not necessarily the collider reported here; with DamageDelta
    /// 0.5, a hero standing still is hit about every half second.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll)
    {
        //在cd中
        if (isCD)
        {
            return;
        }

        if (m_hero != null)
        {
                    //造成伤害

            m_hero.Damage(CrushDamage, Character.DamageType.Bullet, true);

            //重置冷却时间
            isCD = true;
            m_cdTime = DamageDelta;
        }
    }


    void OnTriggerExit2D(Collider2D coll)
    {

        if (coll.gameObject.tag == SceneManager.HEROTAG)
        {
            //获取碰撞到的物体
            int instanceID = coll.gameObject.GetInstanceID();
            var target = Singleton<SceneManager>.instance.Find(instanceID);
            if (target == null)
            {
                target = Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(instanceID));
            }
            if (target != null)
            {
                if (m_hero != null && target.ID == m_hero.ID)
                {
                    // Clearing the cooldown on exit means a hero who steps out and back in is hit
                    // immediately on re-entry.
                    isCD = false;
                    m_hero = null;
                }
            }
        }
    }
}
