/*
 * Each frame, groups the skills in SkillManager's in-use list by owner ID, filtered by the
 * dropdown (1 keeps Monster owners, 2 keeps Hero owners, other values keep all), and writes one
 * line per skill to tipTxt. A nonzero selectRoleId, set from the input field by the button, limits
 * the text to that owner. While enabled, it hides the object named Move. ClickBullet records the
 * clicked object, and SkillIDTxt shows 0 unless a recorded object is active.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CheckBossSkill : MonoBehaviour
{
	/// <summary>
	/// Static, so any ClickBullet can set it without a reference to this component.
	/// </summary>
	public static GameObject m_bulletGo = null;

	public Text tipTxt;
	public int selectRoleId = 0;
	public InputField inputField;
	public GameObject button;
	public Text SkillIDTxt;
	public Dropdown m_dropDown;
	public Dictionary<int, List<Skill>> m_skillList = new Dictionary<int, List<Skill>>();


	private GameObject m_move = null;

	void Start()
	{
		UIEventListener.Get(button).onClick = OnClickFitterBtn;
	}

	void OnEnable()
	{
		if (m_move == null)
		{
			// Looked up once and cached, so later enables reuse the same object.
			m_move = GameObject.Find("Move");
		}
		m_move.SetActive(false);
	}

	void OnDisable()
	{
		m_move.SetActive(true);
	}

	public void Update()
	{
		// Rebuilt from scratch every frame, so skills no longer in use drop out of the text.
		m_skillList.Clear();
		if (SkillManager.instance != null)
		{
			for (int i = 0; i < SkillManager.instance.usingSkillList.Count; i++)
			{
				if (m_dropDown.value == 1 && !(SkillManager.instance.usingSkillList[i].owner is Monster))
				{
					continue;
				}

				if (m_dropDown.value == 2 && !(SkillManager.instance.usingSkillList[i].owner is Hero))
				{
					continue;
				}

				if (!m_skillList.ContainsKey(SkillManager.instance.usingSkillList[i].owner.ID))
				{
					m_skillList.Add(SkillManager.instance.usingSkillList[i].owner.ID, new List<Skill>());
				}
				m_skillList[SkillManager.instance.usingSkillList[i].owner.ID].Add(SkillManager.instance.usingSkillList[i]);
			}
			ShowTip();
		}

		if (m_bulletGo != null)
		{
			if (m_bulletGo.activeSelf)
			{
			}
			else
			{
				SkillIDTxt.text = "0";
			}
		}
		else
		{
			SkillIDTxt.text = "0";
		}
	}

	public void ShowTip()
	{
		tipTxt.text = string.Empty;
		// For example, if selectRoleId is 12 and owner 12 has no skill in the map, this falls
		// through and lists every owner.
		if (selectRoleId != 0 && m_skillList.ContainsKey(selectRoleId))
		{
			for (int i = 0; i < m_skillList[selectRoleId].Count; i++)
			{
				tipTxt.text += string.Format("RoleID <color=#00ff00>{0}</color> casting Skill <color=#ffff00>{1}</color>\r\n", selectRoleId, m_skillList[selectRoleId][i].skillID);
			}
		}
		else
		{
			foreach (var item in m_skillList)
			{
				for (int i = 0; i < item.Value.Count; i++)
				{
					tipTxt.text += string.Format("RoleID <color=#00ff00>{0}</color> casting Skill <color=#ffff00>{1}</color>\r\n", item.Key, item.Value[i].skillID);
				}
			}
		}
	}


	public void OnClickFitterBtn(GameObject go, PointerEventData data)
	{
		try
		{
			// On success ShowTip is not called here, and the next Update refreshes the text; input
			// such as "abc" throws and resets the filter to 0.
			selectRoleId = Int32.Parse(inputField.text);
		}
		catch (Exception)
		{
			selectRoleId = 0;
			ShowTip();
		}
	}
}

public class ClickBullet : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData data)
	{
		CheckBossSkill.m_bulletGo = gameObject;
	}
}
