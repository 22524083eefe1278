/*
 * A power-up pickup that drifts across the screen, bounces off the screen edges and applies its
 * buff when it touches the hero. OnInit gives it its own sorting canvas, a spawn position and a
 * direction. OnLoad reads its prop row by ID and shows it, and FloatItemManager drives OnUpdate
 * every frame. A trigger with the hero applies the effect and closes the item.
 */
using UnityEngine;

public class FloatItem : SceneObject
{
    private RectTransform m_rt;
    private Vector2 m_moveDir;
    private float m_moveSpeed = 2f;
    private FloatItemType m_type;
    private int m_time;
    private PropBase m_data;

    private bool m_randomBorn = true;
    private Vector2 m_bornPos;
    /// <summary>
    /// Setting a spawn position turns off random placement. It must be set before OnInit to take
    /// effect.
    /// </summary>
    public Vector2 BornPos { set { m_randomBorn = false; m_bornPos = value; } }
    public override void OnInit()
    {
        base.OnInit();

        m_gameObject.tag = SceneManager.FLOATITEM;
        m_rt = m_gameObject.GetComponent<RectTransform>();

        m_collider.RegisterTriggerEnterFunc(OnTriggerEnter);

        Canvas canvas = m_gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = Singleton<FloatItemManager>.instance.ItemSortgingOrder;
        if (m_randomBorn)
        {
            // A random spawn takes x from 0 to a quarter of the reference width, and y within a
            // quarter of the reference height either side of 0.
            float x = Random.Range(0f, Singleton<PanelManager>.instance.RefWidth / 4f);
            float y = Singleton<PanelManager>.instance.RefHeight / 4f;
            float posY = Random.Range(-y, y);

            m_rt.anchoredPosition = new Vector2(x, posY);
        }
        else
        {
            m_rt.anchoredPosition = m_bornPos;
        }

        int dirX = 0;
        int dirY = 0;
        // dirX is drawn from -10 to -6, so the item always starts moving left and the loop body
        // runs once. Dividing by 10 turns draws of -8 and 3 into (-0.8, 0.3).
        while (dirX == 0 && dirY == 0)
        {

            dirX = Random.Range(-10, -5);
            dirY = Random.Range(-10, 10);
        }
        m_moveDir = new Vector3(dirX / 10.0f, dirY / 10.0f);
    }

    public override void OnLoad(Object[] objs)
    {
        base.OnLoad(objs);

        // ID must be set before loading, as FloatItemManager does. FuncType selects the buff.
        m_data = Singleton<PropBaseManager>.instance.Find(ID, -1, -1, -1);
        m_type = (FloatItemType)m_data.FuncType;

        BeginFloat();
    }

    void BindEffect(Effect effect)
    {
        Singleton<SceneManager>.instance.Hero.BindEffect(effect, m_type);
    }

    public void OnTriggerEnter(Object self, Object coll)
    {
        string tag = (coll as GameObject).tag;
        // Bullets, monsters and other pickups are ignored.
        if (tag == SceneManager.BULLET)
        {
            return;
        }
        if (tag == SceneManager.MONSTERTAG)
        {
            return;
        }
        if (tag == SceneManager.FLOATITEM)
        {
            return;
        }
        // Edge colliders are told apart by name. Up and bottom reverse vertical motion; left and
        // right reverse horizontal motion.
        if (tag == SceneManager.EDGE)
        {
            switch (coll.name)
            {
                case "up":
                case "bottom":
                    m_moveDir = new Vector3(m_moveDir.x, -m_moveDir.y, 0);
                    break;
                case "left":
                case "right":
                    m_moveDir = new Vector3(-m_moveDir.x, m_moveDir.y, 0);
                    break;
                default:
                    break;
            }
            return;
        }
        //当碰撞到英雄时 将物品作用于对象。并回收自己
        if (tag == SceneManager.HEROTAG)
        {
            RoleSoundBase tbl = Singleton<RoleSoundBaseManager>.instance.Find(Singleton<SceneManager>.instance.Hero.ID, -1, -1, -1);
            if (tbl != null)
            {
                Main.AudioManager.Play(tbl.GainItem);
            }

            if (m_data.EffectID != 0)
            {
                // FuncTime 0 plays the effect once; otherwise it loops for FuncTime seconds.
                // Either way, BindEffect attaches it to the hero along with the item type.
                if (m_data.FuncTime == 0)
                {
                    Singleton<EffectManager>.instance.playEffect(m_data.EffectID, false, 0, BindEffect);
                }
                else
                {
                    Singleton<EffectManager>.instance.playEffect(m_data.EffectID, true, m_data.FuncTime, BindEffect);
                }
            }
            switch (m_type)
            {
                case FloatItemType.AtkUp:
                    Singleton<SceneManager>.instance.Hero.SetAtkSpUp(m_data.FuncValue, m_data.FuncTime);
                    break;
                case FloatItemType.HpAdd:
                    // HpAdd passes the negated FuncValue to Damage.
                    Singleton<SceneManager>.instance.Hero.Damage(-m_data.FuncValue, Character.DamageType.Bullet);
                    break;
                case FloatItemType.Shield:
                    Singleton<SceneManager>.instance.Hero.SetShield(m_data.FuncTime);
                    break;
                case FloatItemType.Iron:
                    Singleton<SceneManager>.instance.Hero.SetAutoPick(m_data.FuncTime);
                    break;
                case FloatItemType.Bomb:
                    Singleton<SceneManager>.instance.Hero.DoBomb();
                    break;
                default:
                    break;
            }
            Close();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Movement is per frame and scaled by timeScale rather than frame time. Direction (-0.8,
        // 0.3) at speed 2 moves (-1.6, 0.6) each frame, and the item does not move when timeScale
        // is 0.
        if (m_gameObject != null && m_gameObject.activeSelf && m_rt != null)
            m_rt.anchoredPosition += m_moveDir * m_moveSpeed * Time.timeScale;
    }

    public override void OnClose()
    {
        if (m_gameObject != null)
        {
            m_gameObject.SetActive(false);
        }
        base.OnClose();
    }

    public void BeginFloat()
    {
        if (m_gameObject != null)
        {
            m_gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Values match PropBase.FuncType.
    /// </summary>
    public enum FloatItemType
    {
        AtkUp = 1,
        HpAdd = 2,
        Shield = 3,
        Iron = 4,
        Bomb = 5
    }
}
