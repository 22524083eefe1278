/*
 * Runs one hero special skill through a timed lifecycle. Do starts it, and Update must then be
 * called every frame: it plays the hero action after ActionDelay, applies the effect once after
 * Delay, counts down the duration and calls StopSkill to restore the hero. The effect depends on
 * the skill id: a widening trigger circle that damages each monster once, a health boost, an
 * attack boost with periodic extra shots and a hit circle that follows the hero, or a hero
 * transformation. Other battle code reads the exposed rates and flags while the skill runs, and
 * Break, Pause and Revert interrupt or resume it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
//引爆
public class Bomb
{
    private int m_spcialSkillID;
    private float m_time;
    /// <summary>
    /// Duration captured in Do and used only as the denominator of BombRate.
    /// </summary>
    private float m_maxTime;

    private int m_damageValue;

    //用于控制英雄是否可以移动
    public bool m_preventMove;

    private int m_hpUpRate;
    private int m_atkSpUpRate;
    private int m_atkSpUpMaxRate;
    private int m_atkSpUpDt;
    private bool m_isAtkSpUp;

    private float m_atkUpRate;
    private bool m_anotherBullet; //额外投掷物
    private int m_anotherBulletID;
    /// <summary>
    /// Countdown in seconds to the next extra shot; a negative value makes the next
    /// AnotherBulletAtk call fire immediately.
    /// </summary>
    private float m_nextAtkTime;

    private bool m_bombing;
    private GameObject m_skillBlock;
    private RectTransform m_skillBlockRt;
    private CircleCollider2D m_skillBlockCC;
    private SkillUpgradeBase m_data;

    /// <summary>
    /// Set when a lasting effect is applied, so that one dissipation effect plays near the end of
    /// the duration.
    /// </summary>
    private bool m_afterEffect;
	private float m_effectScale = 1f;
    private float m_AtkInterval = 0.5f;
    /// <summary>
    /// Ids of characters already damaged in this activation; StopSkill clears the list so the next
    /// use can hit them again.
    /// </summary>
    private List<int> m_hitMonsterList = new List<int>();

    /// <summary>
    /// Seconds since Do, compared against ActionDelay and Delay.
    /// </summary>
    private float m_accTime;
    private bool m_alreadyDo;
	private bool m_alreadyAction;

    /// <summary>
    /// True while idle: Update does nothing, and StopSkill skips the restoration, so the
    /// restoration runs once per activation.
    /// </summary>
    private bool m_endSkill = true;//技能生效状态

    public Bomb()
    {
    }

    public Bomb(int id)
	{
        m_spcialSkillID = id;
        m_time = 0;
        m_preventMove = false;
        m_endSkill = true;
        // The upgrade row is read only here, at the skill level current at construction.
        m_data = Singleton<SkillUpgradeBaseManager>.instance.Find(m_spcialSkillID, SingletonManager<SkillMgr>.instance.GetSkillLevel(m_spcialSkillID), -1, -1);
        CreateGO();
        m_afterEffect = false;
        m_bombing = false;
	}

    public bool Prevent
    {
        get { return m_preventMove; }
    }

    public int HPUpRate
    {
        get
        {
            return m_hpUpRate;
        }
    }

    public bool IsAtkSpUp
    {
        get { return m_isAtkSpUp; }
    }

    public int AtkSpUpRate
    {
        get { return m_atkSpUpRate; }
    }

    public float AtkUpRate
    {
        get { return m_atkUpRate; }
    }

    public bool AnotherBullet
    {
        get { return m_anotherBullet; }
    }

    public bool Bombing
    {
        get { return m_bombing; }
    }

    public float BombRate
    {
        get
        {
            // Fraction of the duration still left, clamped to 0..1; for example, 1.5 s left of 6 s
            // gives 0.25.
            return Mathf.Min(1, Mathf.Max(0, m_time / m_maxTime));
        }
    }

    //======技能方法
    private void CreateGO()
    {
        m_skillBlock = new GameObject();
        m_skillBlock.name = "SkillBlock";
        m_skillBlock.tag = SceneManager.SKILLBLOCK;
        Transform trans = m_skillBlock.transform;
        trans.SetParent(Singleton<SceneManager>.instance.Parent);
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        m_skillBlockRt = m_skillBlock.AddComponent<RectTransform>();
        m_skillBlockCC = m_skillBlock.AddComponent<CircleCollider2D>();
		m_skillBlockCC.radius = 740f;
        m_skillBlockCC.isTrigger = true;

        m_skillBlock.SetActive(false);

        Collider2DToSobj colliderWatcher = m_skillBlock.AddComponent<Collider2DToSobj>();
        colliderWatcher.RegisterTriggerEnterFunc(OnEnter);
    }


    private void OnEnter(UnityEngine.Object self, UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        if (go.tag == SceneManager.MONSTERTAG)
        {
            // Only skill 50002 deals damage here; for any other id, entering objects are ignored.
            if (m_spcialSkillID == (int)SkillID.WUKONG1)
            {
                Character chara = (Character)Singleton<SceneManager>.instance.Find(go.GetInstanceID());

                if (chara == null)
                {
                    // A collider on a child object is looked up through its parent's instance id,
                    // so a monster with several colliders maps to one character.
                    chara = (Character)Singleton<SceneManager>.instance.Find(Singleton<CharacterManager>.instance.GetParentInstanceID(go.GetInstanceID()));
                }

                if (chara == null)
                {
                    return;
                }

                // The same character entering again, or through another collider, takes damage
                // only once per activation.
                if (m_hitMonsterList.Contains(chara.ID))
                {
                    return;
                }
                else
                {
                    m_hitMonsterList.Add(chara.ID);
                    Singleton<SceneManager>.instance.BombDamage(m_damageValue, go);
                }
            }
           
        }
    }
    public void Destroy()
    {
    }


    public void Add()
    {
        // Raises the attack-speed bonus by one step and caps it; for example, rate 20, step 10 and
        // max 25 give 25.
        m_atkSpUpRate += m_atkSpUpDt;
        if (m_atkSpUpRate > m_atkSpUpMaxRate)
        {
            m_atkSpUpRate =m_atkSpUpMaxRate;
        }
    }
    private void TodoAction()
    {
		m_alreadyAction = true;
        // The action loops for every skill except 50002, whose animation plays once.
        bool repeate = true;
        if (m_spcialSkillID == (int)SkillID.WUKONG1)
        {
            repeate = false;
        }
        Singleton<SceneManager>.instance.Hero.PlayAction(m_data.ActionName, repeate); //引爆
    }
    private void Todo()
	{
		m_alreadyDo = true;
		//====触发=====
		string[] strs = m_data.Parameter.Split('|'); //持续时间|血量增加百分比|
        m_time = Convert.ToSingle(strs[0]);
        switch ((SkillID)m_spcialSkillID)
        {
            case SkillID.WUKONG1:
                Singleton<EffectManager>.instance.playEffect(m_data.EffectID, Vector3.zero, true);
                m_skillBlock.SetActive(true);
                m_damageValue = Convert.ToInt32(strs[2]);
                // Tweens the radius from 0 to the configured value over half a second, so monsters
                // are caught as the circle widens.
                DOVirtual.Float(0, Convert.ToInt32(strs[1]), 0.5f, (value) =>
                {
                    m_skillBlockCC.radius = value;

                });
                break;
            case SkillID.BAJIE2:
                m_hpUpRate = Convert.ToInt32(strs[1]);
                m_afterEffect = true;
                break;
            case SkillID.SHASENG1:
                m_skillBlock.SetActive(true);
                m_skillBlockCC.radius = Convert.ToInt32(strs[1]);
                // The configured percent becomes a factor; for example, 50 gives 0.5.
                m_atkUpRate = Convert.ToInt32(strs[2]) / 100f;
                m_afterEffect = true;
                m_anotherBullet = true;
                m_anotherBulletID = Convert.ToInt32(strs[3]);
                m_nextAtkTime = -1;
                m_AtkInterval = Convert.ToSingle(strs[4]);
                break;
            case SkillID.WUKONG2:
            case SkillID.BAJIE1:
            case SkillID.SHASENG2:
                // Transformation skills call Hero.Transform here and again in StopSkill.
                Singleton<SceneManager>.instance.Hero.Transform();
                break;
        } 
    }


	public void Do()
	{
        if(m_spcialSkillID == 0)
        {
            return;
        }
        m_accTime = 0;
        m_bombing = true;
        m_endSkill = false;
        m_alreadyDo = false;
        m_alreadyAction = false;
        string[] strs = m_data.Parameter.Split('|'); //持续时间|血量增加百分比|
        m_time = Convert.ToSingle(strs[0]);
        m_maxTime = m_time;
        SkillUpgradeBase data = m_data;
        if (data.PreEffectID != 0)
        {

			// Inside the effect callback, the pre-effect is attached at the hero's centre with
			// unit scale, and the skill sound plays.
			Singleton<EffectManager>.instance.playEffect(data.PreEffectID, false, 0, (effect) =>
			{
				EffectBase effectData = Singleton<EffectBaseManager>.instance.Find(data.PreEffectID);
				float effectScale = effectData.scale;
				effect.transform.localScale = Vector3.one;
				effect.transform.SetParent(Singleton<SceneManager>.instance.Hero.rectTransfrom);
				effect.transform.localPosition = Vector3.zero;
                Singleton<SceneManager>.instance.Hero.PlaySkillSound();

			});
			
			return;

        }
    }

    private void BindWuKong2Effect(Effect obj)
    {
        GameObject effect = obj.gameObject;
        // Places the effect 1.5 times the trigger radius to the hero's right; a radius of 200 puts
        // it 300 units away.
        effect.GetComponent<RectTransform>().anchoredPosition = Singleton<SceneManager>.instance.Hero.rectTransfrom.anchoredPosition + new Vector2(m_skillBlockCC.radius * 1.5f, 0); ;
        effect.transform.localScale = Vector3.one * m_effectScale;
    }

    public void Update()
    {
        if (m_endSkill)
        {
            return;
        }
        if (m_bombing)
        {
            // Both delays count from Do; each step fires only once because of its flag, even when
            // both thresholds are crossed in the same frame.
            m_accTime += Time.deltaTime;
            if (m_accTime > m_data.ActionDelay && !m_alreadyAction)
            {
                TodoAction();
            }
            if (m_accTime > m_data.Delay && !m_alreadyDo)
            {
                Todo();
            }
        }
        m_time -= Time.deltaTime;
        if (m_time < 0)
        {
            StopSkill();
        }
        else
        {
            // In the last 0.2 s, a configured dissipation effect plays once on the hero; an id of
            // zero skips it.
            if (m_time < .20f && m_afterEffect)
            {
                m_afterEffect = false;
                int effectId = (int)Singleton<ConstConfigBaseManager>.instance.Find((int)DSValue.SkillEffectDis).Param;
                if (effectId != 0)
                {
                    Singleton<EffectManager>.instance.playEffect(effectId, false, 0,(effect) =>
                    {
                        EffectBase effectData = Singleton<EffectBaseManager>.instance.Find(effectId);
                        effect.transform.SetParent(Singleton<SceneManager>.instance.Hero.rectTransfrom);
                        effect.transform.localPosition = Vector3.zero;

                    });
                }
            }
            switch ((SkillID)m_spcialSkillID)
            {
                case SkillID.SHASENG1:
                    // The block follows the hero every frame: 75 units to its right for SHASENG1,
                    // and centred on it for SHASENG2.
                    m_skillBlockRt.anchoredPosition = Singleton<SceneManager>.instance.Hero.rectTransfrom.anchoredPosition + new Vector2(75, 0);
                    break;
                case SkillID.SHASENG2:
                    m_skillBlockRt.anchoredPosition = Singleton<SceneManager>.instance.Hero.rectTransfrom.anchoredPosition;
                    break;
            }
        }
    }
    private void StopSkill()
    {
        // Bombing is cleared even when the skill has already ended, so calling this on an idle
        // skill still leaves the flag false.
        m_bombing = false;
        if(m_endSkill)
        {
            return ;
        }
        m_endSkill = true;

        // Puts the hero back into its looping attack animation before the per-skill effects are
        // undone.
        Singleton<SceneManager>.instance.Hero.PlayAction("Attack", true); 
        switch ((SkillID)m_spcialSkillID)
        {
            case SkillID.WUKONG1:
                m_skillBlock.SetActive(false);
                break;
            case SkillID.BAJIE2:
                m_hpUpRate = 0;
                break;
            case SkillID.SHASENG1:
                m_atkUpRate = 0;
                m_skillBlock.SetActive(false);
                m_anotherBullet = false;
                break;
            case SkillID.WUKONG2:
            case SkillID.BAJIE1:
            case SkillID.SHASENG2:
                // Transform toggles, so it is undone only when Todo has transformed the hero.
                if (m_alreadyDo)
                {
                    Singleton<SceneManager>.instance.Hero.Transform();
                }
                break;
        }
        m_hitMonsterList.Clear();
    }
    public void Break()
    {
        // Forces the skill to end: the remaining time is cleared, the movement lock is released,
        // and StopSkill undoes the effects.
        m_time = 0;
        m_bombing = false;
        m_preventMove = false;
        StopSkill();
    }

    /// <summary>
    /// 暂停后回复技能行为
    /// </summary>
    public void Revert()
    {
        if (m_time > 0)
        {
            m_bombing = true;
            Singleton<SceneManager>.instance.Hero.PlayAction(m_data.ActionName, true);
        }
    }

    /// <summary>
    /// 暂停技能行为
    /// </summary>
    public void Pause()
    {
        // Changes only the animation and leaves the timers and effects untouched.
        Singleton<SceneManager>.instance.Hero.PlayAction("Attack", true);
    }

    internal void AnotherBulletAtk(Hero hero)
    {
        // Each call either fires or counts down; with an interval of 0.5 and a call every frame,
        // one shot fires and the next follows about 0.5 s later.
        if(m_nextAtkTime<0)
        {
           Singleton<SkillManager>.instance.CastSkill(m_anotherBulletID, hero, false, null, SkillType.CharacterSkill); //额外投掷
           m_nextAtkTime = m_AtkInterval;
        }
        else
        {
            m_nextAtkTime -= Time.deltaTime;
        }
    }
}
