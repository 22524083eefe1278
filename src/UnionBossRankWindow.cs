/*
 * Shows a live top-five damage list during a guild boss or guild fight. OnShow copies the top five
 * for the current battle mode and draws it. A coroutine then re-ranks the local player every ten
 * seconds, using the damage dealt so far in this fight. The coroutine edits m_top5Damage and
 * ShowRank turns it into rows cloned from the RankItem template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;
using Contract.Entity;

public class UnionBossRankWindow : SingletonWindow<UnionBossRankWindow>
{	
    /// <summary>
    /// Seconds between re-ranks in RefreshRank.
    /// </summary>
    public const int REFRESHTIME = 10;

    public GameObject rankItem;

    public List<GuildMemberEntity> m_top5Damage = new List<GuildMemberEntity>();

    public override string bundle
    {   
        get { return "UnionBossRank".ToLower(); }
    }
	
    public override void OnInit()
    {
        rankItem = Find("Content/RankItem");
        base.OnInit();
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
    }
	
    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // If the battle mode is neither of these, the list from the previous show is kept.
        if (Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionBoss)
        {
            m_top5Damage = new List<GuildMemberEntity>(SingletonManager<UnionMgr>.instance.GetTop5BossDamage());
        }
        if (Singleton<SceneManager>.instance.BattleModel == BattleModel.UnionFight)
        {
            m_top5Damage = new List<GuildMemberEntity>(SingletonManager<UnionMgr>.instance.GetTop5UnionFightDamage());
        }

        ShowRank();

        m_mono.StartCoroutine(RefreshRank());
    }

    IEnumerator RefreshRank()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            // Stored damage plus the boss HP lost in this fight: stored 1000, boss at 50000 and
            // monster now at 48000 give 3000.
            int damageValue = SingletonManager<UnionMgr>.instance.MineUnionInfo.BossFightDamage + SingletonManager<UnionMgr>.instance.GetCurUnionBoss().CurrentHp - Singleton<SceneManager>.instance.Monster.CurrentHP;
            // Full list, player absent: the player goes in before the first member with less
            // damage and the last member drops out; if no member has less, the list is unchanged.
            if (m_top5Damage.Count >= 5)
            {
                if (!m_top5Damage.Contains(SingletonManager<UnionMgr>.instance.MineUnionInfo))
                {
                    for (int i = 0; i < m_top5Damage.Count; i++)
                    {
                        if (damageValue > m_top5Damage[i].BossFightDamage)
                        {
                            m_top5Damage.Insert(i, SingletonManager<UnionMgr>.instance.MineUnionInfo);
                            m_top5Damage.RemoveAt(m_top5Damage.Count - 1);
                            break;
                        }
                    }
                }
                else
                {
                    // Player already listed: finds the first other member the player now beats and
                    // moves the player into that slot, but only if the slot is above the player's
                    // current one.
                    for (int i = 0; i < m_top5Damage.Count; i++)
                    {
                        if (damageValue > m_top5Damage[i].BossFightDamage&&m_top5Damage[i].MemberID!=SingletonManager<UserMgr>.instance.UserID)
                        {
                            int index = m_top5Damage.IndexOf(SingletonManager<UnionMgr>.instance.MineUnionInfo);
                            if (i < index)
                            {
                                m_top5Damage.RemoveAt(index);
                                m_top5Damage.Insert(i, SingletonManager<UnionMgr>.instance.MineUnionInfo);
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // Fewer than five entries: an absent player is appended at the bottom and moved up
                // on later ticks by the branch below.
                if (!m_top5Damage.Contains(SingletonManager<UnionMgr>.instance.MineUnionInfo))
                {
                    m_top5Damage.Add(SingletonManager<UnionMgr>.instance.MineUnionInfo);
                }
                else
                {
                    for (int i = 0; i < m_top5Damage.Count; i++)
                    {
                        if (damageValue > m_top5Damage[i].BossFightDamage && m_top5Damage[i].MemberID != SingletonManager<UserMgr>.instance.UserID)
                        {
                            int index = m_top5Damage.IndexOf(SingletonManager<UnionMgr>.instance.MineUnionInfo);
                            if (i < index)
                            {
                                m_top5Damage.RemoveAt(index);
                                m_top5Damage.Insert(i, SingletonManager<UnionMgr>.instance.MineUnionInfo);
                            }
                            break;
                        }
                    }
                }
            }
            
            ShowRank();
            yield return new WaitForSeconds(REFRESHTIME);
        }
    }

    void ShowRank()
    {
        for (int i = 0; i < m_top5Damage.Count; i++)
        {
            GameObject obj = null;
            // Row i uses child i+1, skipping the first child; a row is cloned only when that child
            // is missing, so a parent with one child clones row 0.
            if (rankItem.transform.parent.childCount<=i+1)
            {
                obj = GameObject.Instantiate(rankItem);
                obj.SetActive(true);
                obj.transform.SetParent(rankItem.transform.parent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
            }
            else
            {
                obj = rankItem.transform.parent.GetChild(i+1).gameObject;
            }
            obj.transform.Find("UserNameTxt").GetComponent<Text>().text = m_top5Damage[i].MemberName;
            obj.transform.Find("RankNumTxt").GetComponent<Text>().text = (i+1).ToString();
        }
    }
}
