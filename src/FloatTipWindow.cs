/*
 * Shows short floating text tips from a pool of clones of the hidden "Panel" template. Each OnShow
 * call takes an inactive panel or clones a new one, sets its text and registers it with a start
 * time. OnUpdate advances each registered panel by unscaled time, and ToFloatUp holds the panel
 * still for 2 seconds, then raises and fades it over the next second and deactivates it. Finished
 * panels are gathered in m_dellist and removed after the loop, and the window hides once no panel
 * is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatTipWindow : SingletonWindow<FloatTipWindow>
{
	/// <summary>
	/// Elapsed display time is now minus begin; both start at the same moment, and only now is
	/// advanced, by unscaled delta time.
	/// </summary>
	private class TimeSet
	{
		public float begin;
		public float now;
		public TimeSet()
		{
			this.begin = Time.timeSinceLevelLoad;
			this.now = Time.timeSinceLevelLoad;
		}
	}
	private GameObject m_orign;
	private List<GameObject> m_panels;
	private Dictionary<GameObject, FloatTipWindow.TimeSet> m_updateDict;
	private List<GameObject> m_dellist;

	public override string bundle
	{
		get
		{
			return "FloatTip";
		}
	}

	public override void OnInit()
	{
		this.SortingOrder = 51;
		this.m_wndType = winType.TypeCache;
		this.m_orign = this.Find("Panel");
		// The template stays inactive; only its clones are shown.
		this.m_orign.SetActive(false);
		this.m_panels = new List<GameObject>();
		this.m_updateDict = new Dictionary<GameObject, FloatTipWindow.TimeSet>();
		this.m_dellist = new List<GameObject>();
		base.OnInit();
	}

		private GameObject Get()
{
GameObject gameObject = null;
for (int i = 0; i < this.m_panels.Count; i++)
{
		if (!this.m_panels[i].activeSelf)
		{
				gameObject = this.m_panels[i];
				break;
				}
		}
		if (gameObject == null)
{
gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_orign);
// A clone is named by its index in the pool.
gameObject.name = this.m_panels.Count.ToString();
gameObject.transform.SetParent(this.m_gameObject.transform);
gameObject.transform.localPosition = Vector3.zero;
gameObject.transform.localScale = Vector3.one;
gameObject.SetActive(true);
this.m_panels.Add(gameObject);
				}
return gameObject;
		}

		private void ResetFloatPanel(GameObject go, string content)
{
go.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
go.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
go.transform.Find("Text").GetComponent<Text>().color = Color.white;
go.transform.Find("Text").GetComponent<Text>().text = content;
go.SetActive(true);
		}

		public override void OnShow(params object[] param)
{
GameObject instance = this.Get();
this.ResetFloatPanel(instance, param[0].ToString());
// A panel is reused only after it was deactivated, and it leaves the dictionary in that same
// OnUpdate, so this Add meets no duplicate key.
this.m_updateDict.Add(instance, new FloatTipWindow.TimeSet());
base.OnShow(param);
		}

		private void CheckHide()
{
bool allHidden = true;
for (int i = 0; i < this.m_panels.Count; i++)
{
		if (this.m_panels[i].activeSelf)
		{
				allHidden = false;
				break;
				}
		}
if (allHidden)
		{
				this.Hide();
				}
		}

		private void ToFloatUp(GameObject go, float during)
{
if (during > 2f)
{
// Between 2 s and 3 s, f runs from 0 to 1; alpha is min(1, 1.2 - f) and y is 360 × f. For example,
// at 2.5 s f = 0.5, the alpha is 0.7 and the panel sits at y = 180.
float f = (during - 2f) / 1f;
go.GetComponent<Image>().color = new Color(1f, 1f, 1f, Math.Min(1f, 1.2f - f));
go.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, Math.Min(1f, 1.2f - f));
				go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 360f * f);
		}
		// After 3 s the panel is hidden and queued for removal, since the dictionary cannot change
		// during the enumeration in OnUpdate.
		if (during > 3f)
{
go.SetActive(false);
this.CheckHide();
this.m_dellist.Add(go);
		}
		}

		public override void OnHide()
{
this.m_mono.StopAllCoroutines();
base.OnHide();
		}

		public override void OnClose()
{
		}

		public override void RegistEvents()
{
base.RegistEvents();
		}

		public override void OnUpdate()
{
Dictionary<GameObject, FloatTipWindow.TimeSet>.Enumerator enumerator = this.m_updateDict.GetEnumerator();
while (enumerator.MoveNext())
{
				KeyValuePair<GameObject, FloatTipWindow.TimeSet> current = enumerator.Current;
// TimeSet is a class, so this updates the stored object in place and never writes to the
// dictionary mid-enumeration.
this.m_updateDict[current.Key].now += Time.unscaledDeltaTime;
this.ToFloatUp(current.Key, this.m_updateDict[current.Key].now - this.m_updateDict[current.Key].begin);
}
if (this.m_dellist.Count > 0)
{
for (int i = 0; i < this.m_dellist.Count; i++)
{
this.m_updateDict.Remove(this.m_dellist[i]);
}
this.m_dellist.Clear();
}
base.OnUpdate();
}
}
