/*
 * Repeatedly casts one scene skill while a battle is running. Start moves the object under the
 * parent of SceneMgr's Parent, places it at Position, and restarts the countdown from playDelta.
 * When ActionName is set, Start also finds the Spine skeleton on the first child and draws it just
 * above the battle window. Update counts down only while SceneManager reports Fighting. At zero it
 * either casts at once, or plays the "Play" animation on track 1 and casts through OnPlayActionEnd
 * after preDeltaTime plus 0.05 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

/// <summary>
/// 只在战斗场景里生成技能，战斗结束后会用管理器销毁
/// </summary>
public class DynamicSceneSkill : SceneSkill
{
    SkeletonAnimation m_skeAnim;
    MeshRenderer m_render;
    [Header("生成位置,LocalPosition")]
    public Vector3 Position;
    [Header("播放间隔")]
    public float playDelta;
    [Header("前摇动画名称")]
    public string ActionName;
    [Header("前摇动画播放时间间隔")]
    public float preDeltaTime;
    [Header("播放的技能Id,场景技能跟角色技能分开")]
    public int castSkillID;

    float m_RoundTime;
    void Start()
    {
        if (ActionName != string.Empty)
        {
            m_skeAnim = transform.GetChild(0).GetComponent<SkeletonAnimation>();
            m_render = m_skeAnim.GetComponent<MeshRenderer>();
            m_render.sortingOrder = SingletonWindow<BattleWindow>.instance.SortingOrder + 1;
        }
        m_RoundTime = playDelta;

        transform.SetParent(Singleton<SceneMgr>.instance.Parent.parent);
        transform.localPosition = Position;
        transform.localScale = Vector3.one;
    }

    void Update()
    {
        if (Singleton<SceneManager>.instance.Fighting)
        {
            m_RoundTime -= Time.deltaTime;
            if (m_RoundTime <= 0)
            {
                if (ActionName != string.Empty)
                {
                    m_skeAnim.state.SetAnimation(1, "Play", false);
                    StartCoroutine(OnPlayActionEnd(preDeltaTime));
                }
                else
                {
                    CastSkill();
                }
                // The countdown restarts at the moment of the wind-up, not after the cast, so the
                // wind-up never stretches the period: with playDelta 3 and preDeltaTime 1, casts
                // land about 1.05 s after each 3 s mark.
                m_RoundTime = playDelta;
            }
        }
    }

    IEnumerator OnPlayActionEnd(float time)
    {
        yield return new WaitForSeconds(time + 0.05f);
        CastSkill();
    }

    void CastSkill()
    {
        Singleton<SkillManager>.instance.CastSceneSkill(castSkillID);
    }
}
