using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

/// <summary>
/// Base of the hero and the monsters. OnInit reads the role and sound rows of m_charaterID, sets
/// full health and attack speed from the role row, finds the "Skeleton" child and the fire points,
/// and adds the emptyMono that runs this character's coroutines. OnLoad also tags the hit colliders
/// and keeps the "traceTarget" child for homing bullets. A one-shot action schedules
/// OnPlayActionEnd after its length. Dead ends the fight for the hero (relive offer) and for the
/// scene's boss (victory).
/// </summary>
public class Character : SceneObject
{
    public enum DamageType
    {
        Bullet,
        Rush
    }

    public enum State
    {
        StatePreState,
        StateCastingPreSkill,
        StateIdle,
        StateSuffixState,
        StatePreDying,
        StateDying,
        StateDead,
        StateShowOut
    }

    public State state;
    public RoleBase roleBase;
    public RoleSoundBase m_soundData;
    public GameObject traceTarget;
    public SkeletonAnimation m_skelAnim;
    public int m_hp;

    protected int m_charaterID;
    protected int m_maxHp;
    protected float m_attackSpeed;
    protected float m_attackSpeedMax;
    protected GameObject m_skelGo;
    protected emptyMono emptymono;
    protected Character target;
    protected Dictionary<string, Transform> m_firePoint = new Dictionary<string, Transform>();

    private Text m_talk;

    public int CurrentHP
    {
        get { return m_hp; }
    }

    public int MaxHP
    {
        get { return m_maxHp; }
    }

    public float HpRate
    {
        get { return m_maxHp == 0 ? 0 : (float)m_hp / m_maxHp; }
    }

    public override void OnInit()
    {
        base.OnInit();
        roleBase = Singleton<RoleBaseManager>.instance.Find(m_charaterID);
        m_soundData = Singleton<RoleSoundBaseManager>.instance.Find(m_charaterID, -1, -1, -1);
        m_maxHp = roleBase.Hp;
        m_hp = m_maxHp;
        m_attackSpeedMax = roleBase.AttackSpeed;
        m_attackSpeed = m_attackSpeedMax;
        m_skelGo = m_trans.Find("Skeleton").gameObject;
        m_skelGo.transform.localScale = new Vector3(roleBase.Scale, roleBase.Scale, 1);
        m_skelAnim = m_skelGo.GetComponent<SkeletonAnimation>();
        m_skelGo.GetComponent<MeshRenderer>().sortingOrder = this is Hero ? Singleton<SceneManager>.instance.HeroSortingOrder
            : this is TwinMonster ? Singleton<SceneManager>.instance.TwinMonsterSortingOrder : Singleton<SceneManager>.instance.MonsterSortingOrder;
        emptymono = m_gameObject.AddComponent<emptyMono>();
        m_firePoint.Clear();
        FindFirePoint(m_trans);
    }

    public override void OnLoad(Object[] objs)
    {
        base.OnLoad(objs);
        traceTarget = Singleton<CharacterManager>.instance.TagTheCollider2d(m_gameObject, m_gameObject.tag);
    }

    /// <summary>
    /// Records every child tagged FirePoint under root by name.
    /// </summary>
    protected void FindFirePoint(Transform root)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.gameObject.tag == SceneManager.FIREPOINT)
            {
                m_firePoint[child.name] = child;
            }
            FindFirePoint(child);
        }
    }

    /// <summary>
    /// World position of the named fire point; the character's own position when it has none.
    /// </summary>
    public Vector3 GetFirePointPos(string pointName)
    {
        Transform point;
        if (m_firePoint.TryGetValue(pointName, out point))
        {
            return point.position;
        }
        return m_trans.position;
    }

    public virtual void BeginFight()
    {
    }

    public virtual void Attack()
    {
    }

    public virtual void PlayAction(string name, bool isLoop = true, float actionTime = 0)
    {
        if (m_skelAnim == null)
        {
            return;
        }
        TrackEntry trackEntry = m_skelAnim.state.SetAnimation(1, name, isLoop);
        if (!isLoop && emptymono != null)
        {
            emptymono.StartCoroutine(OnPlayActionEnd(actionTime > 0 ? actionTime : trackEntry.AnimationEnd));
        }
    }

    public virtual IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time);
    }

    public virtual void ClearAction()
    {
        m_skelAnim.state.ClearTrack(1);
    }

    public virtual void SkeletonTint(Color color)
    {
        m_skelAnim.Skeleton.SetColor(color);
    }

    public virtual void SkeletonBlendMode(BlendMode mode)
    {
        if (m_skelAnim == null)
        {
            return;
        }
        for (int i = 0; i < m_skelAnim.Skeleton.Slots.Count; i++)
            m_skelAnim.Skeleton.Slots.Items[i].Data.BlendMode = mode;
    }

    /// <summary>
    /// Takes value off the health, which stays within 0..MaxHP; a negative value heals. A hero in its
    /// protection time after a hit or under a shield takes no damage.
    /// </summary>
    public virtual void Damage(int value, DamageType type = DamageType.Bullet, bool isShine = true)
    {
        if (value > 0 && this is Hero && ((this as Hero).Protecting || (this as Hero).Shield))
        {
            return;
        }
        m_hp = Mathf.Max(0, Mathf.Min(m_maxHp, m_hp - value));
    }

    /// <summary>
    /// Sets the health to the given percent of MaxHP.
    /// </summary>
    public void SetHealth(float percent)
    {
        m_hp = Mathf.RoundToInt(m_maxHp * percent / 100f);
    }

    public void SetHealtheRate(float rate)
    {
        m_hp = Mathf.RoundToInt(m_maxHp * rate);
    }

    public virtual void Dead()
    {
        if (this is Hero)
        {
            Singleton<SceneManager>.instance.Relive();
        }
        else if (this == Singleton<SceneManager>.instance.Monster)
        {
            Singleton<SceneManager>.instance.Victory();
        }
    }

    /// <summary>
    /// Shows text in a bubble at this role's talk offset.
    /// </summary>
    public void Talk(string text)
    {
        if (m_talk == null)
        {
            m_talk = new GameObject("Talk").AddComponent<Text>();
            m_talk.transform.SetParent(m_trans);
        }
        m_talk.transform.localPosition = Singleton<TalkManager>.instance.GetTalkOffset(ID);
        m_talk.text = text;
        m_talk.gameObject.SetActive(true);
    }

    public void HideTalk()
    {
        if (m_talk != null)
        {
            m_talk.gameObject.SetActive(false);
        }
    }
}
