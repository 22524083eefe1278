/*
 * Shows the story chapters as a horizontal scrolling list. Each refresh reuses or clones one item
 * per level, tints locked chapters grey, loads each background image and lights star markers from
 * the normal and elite pass conditions. Scrolling rescales and fades items by their distance from
 * the viewport centre, and plays a slide sound once per item as it reaches the middle. After a
 * refresh a coroutine scrolls to the highest open chapter and moves the bobbing guide marker onto
 * it. Clicking an item either opens story selection or shows a tip explaining why the chapter is
 * locked.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 剧情副本展示界面
/// </summary>
public class StoryWindow : SingletonWindow<StoryWindow>
{
    /// <summary>
    /// The scroll viewport; half its sizeDelta.x is both the viewport centre used by RefreshBg and
    /// the distance at which an item drops to half scale.
    /// </summary>
    RectTransform m_scrollRt;
    RectTransform m_contentRt;

    /// <summary>
    /// Inactive template cloned for levels that have no child yet; it is itself named "1", so
    /// RefreshStory also finds and uses it as the item for level 1.
    /// </summary>
    GameObject m_levelOrigin; //章节视图
    int m_leftPadiing; //章节左偏移

    /// <summary>
    /// Highest Lv among open chapters; nothing shown resets it, so it only grows, and FocusMaxLv
    /// uses it both as a child name and as a scroll index.
    /// </summary>
    int m_maxLV;  //记录可以打开的最大章节,

    /// <summary>
    /// Star container positions keyed by a chapter's ImgName; RefreshStoryItem indexes this
    /// directly, so every ImgName must be one of the keys added in OnInit or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<string, Vector2> m_starsPos = new Dictionary<string, Vector2>();

    /// <summary>
    /// Per item flag: true once the slide sound has played for that item, false after it shrinks
    /// back; cleared on close so sounds play again on the next show.
    /// </summary>
    Dictionary<RectTransform, bool> m_soundStateDic = new Dictionary<RectTransform, bool>();

    GameObject m_guideObj;
    /// <summary>
    /// Seconds the guide marker has been visible, driving its sine bob in OnUpdate.
    /// </summary>
    float m_accTime;

    public override string bundle
    {
        get { return "Story"; }
    }

    public override void OnInit()
    {
        m_scrollRt = Find<RectTransform>("List");
        m_contentRt = Find<RectTransform>("List/View/Content");
        m_leftPadiing = Find<HorizontalLayoutGroup>("List/View/Content").padding.left;
        m_levelOrigin = Find("List/View/Content/1");
        // Hidden so the template only appears once RefreshStoryItem has loaded its image.
        m_levelOrigin.SetActive(false);
        m_guideObj = Find("Guide");
        m_accTime = 0;
        //根据拉伸大小控制Y值
        m_starsPos.Add("0", new Vector2(1f, -195f));
        m_starsPos.Add("1", new Vector2(1f, 196f));
        m_starsPos.Add("2", new Vector2(1f, 97f));
        m_starsPos.Add("3", new Vector2(1f, -196f));
        m_starsPos.Add("4", new Vector2(1f, -168f));
        m_starsPos.Add("5", new Vector2(1f, -91f));
        m_starsPos.Add("6", new Vector2(1f, 192f));

        base.OnInit();
    }

    public override void OnClose()
    {
        m_soundStateDic.Clear();
        base.OnClose();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);

        SingletonManager<UserMgr>.instance.SeeTaskItem(6);
        Singleton<WindowFactory>.instance.CreateWindow(WindowType.TitleWindow, null, true);

        // Builds the star count and chapter items first, so the items exist before the guide step
        // is finished and before the delayed background refresh.
        OnRefreshStories(null);
        if (SingletonManager<UserMgr>.instance.GuideStep == 1)
        {
            SingletonManager<GuideMgr>.instance.ReqFinishGuide(2);
        }

        // Waits for the end of the frame so the layout group has placed the items before their
        // scale and alpha are computed.
        m_mono.StartCoroutine(DelayRefreshBg());
    }

    public override void RegistEvents()
    {
        base.RegistEvent(UIEventType.OnRefreshStories, OnRefreshStories);
        Register(Find("Close"), true).onClick = OnClickClose;
        Find<ScrollRect>("List").onValueChanged.AddListener(OnScrollBg);
        base.RegistEvents();
    }

    public override void OnUpdate()
    {
        if (m_guideObj.activeSelf)
        {
            var guideRt = m_guideObj.GetComponent<RectTransform>();
            m_accTime += Time.deltaTime;
            // Sine of time times pi repeats every two seconds, moving the marker up to 5 units
            // above and below y 250.
            float y = Mathf.Sin(m_accTime * 3.1415926f) * 5;
            guideRt.anchoredPosition = new Vector2(220, 250 + y);
        }

        base.OnUpdate();
    }

    void OnScrollBg(Vector2 arg0)
    {
        RefreshBg();
    }

    void RefreshBg()
    {
        int len = m_contentRt.childCount;
        for (int i = 0; i < len; i++)
        {
            var bgRt = Find<RectTransform>("List/View/Content/" + i);
            // Signed distance of the item from the viewport centre: with content scrolled left by
            // |x|, the centre in content space is |x| plus half the width, so positive means right
            // of centre.
            float offsetX = -(Mathf.Abs(m_contentRt.anchoredPosition.x) + m_scrollRt.sizeDelta.x / 2 - bgRt.anchoredPosition.x);
            // Items more than 810 units from centre keep whatever scale and alpha they last had.
            if (offsetX >= -810 && offsetX <= 810)
            {
                // Example with a 1200 wide viewport (half 600): offset 0 gives t 1, offset 300
                // gives 0.75, offset 600 gives 0.5, and offset 810 gives 0.325.
                float t = 0.5f + 0.5f * (1 - Mathf.Abs(offsetX) / (m_scrollRt.sizeDelta.x / 2));
                bgRt.localScale = Vector3.one * t;
                bgRt.GetComponent<CanvasGroup>().alpha = t;
                // Hysteresis: the sound plays once when an item reaches 0.95 scale and is re-armed
                // only after it falls to 0.8 or below, so scale changes between the two never
                // replay it.
                if (bgRt.localScale.x >= 0.95f)
                {
                    if (!m_soundStateDic.ContainsKey(bgRt))
                    {
                        m_soundStateDic.Add(bgRt, false);
                    }
                    if (!m_soundStateDic[bgRt])
                    {
                        m_soundStateDic[bgRt] = true;
                        Main.AudioManager.Play(SoundID.SlidePanelSound);
                    }
                }
                if (bgRt.localScale.x <= 0.8f)
                {
                    if (!m_soundStateDic.ContainsKey(bgRt))
                    {
                        m_soundStateDic.Add(bgRt, false);
                    }
                    m_soundStateDic[bgRt] = false;
                }
            }
        }
    }

    IEnumerator DelayRefreshBg()
    {
        yield return new WaitForEndOfFrame();
        RefreshBg();
    }

    void RefreshStar()
    {
        Find<Text>("StarInfo/Text").text = string.Format("{0}", SingletonManager<UserMgr>.instance.StarNum);
    }

    void RefreshStoryItem(GameObject go, HurdleLevelBase data)
    {
        Transform tran = go.transform;
        tran.Find("Stars").GetComponent<RectTransform>().anchoredPosition = m_starsPos[data.ImgName];
        //背景
        Main.ResManager.LoadImage("story", data.ImgName,
            (objs) =>
            {
                // A failed load leaves the item inactive, so that chapter never appears.
                if (objs[0] == null)
                {
                    return;
                }
                // The load may finish after the window has closed; the item is then left
                // untouched.
                if (SingletonWindow<StoryWindow>.instance == null || !SingletonWindow<StoryWindow>.instance.IsShow)
                {
                    return;
                }
                tran.Find("Story").GetComponent<Image>().sprite = (objs[0]) as Sprite;
                go.SetActive(true); //图片加载完再显示区域
            }
            );

        //等级是否开启
        if (SingletonManager<StoryMgr>.instance.IsStoryOpen(data.ID))
        {
            tran.Find("Stars").gameObject.SetActive(true);
            int index = Convert.ToInt32(go.name); //当前是第几章
            //普通难度的通关信息
            List<bool> nlist = SingletonManager<StoryMgr>.instance.GetStoryPassedConditions(data.ID);
            // Chapter ID 0 uses only the three normal markers; other chapters use Stars/1-3 for
            // normal and Stars/4-6 for the elite chapter returned by GetEliteID.
            if (data.ID == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    tran.Find("Stars/" + (i + 1)).gameObject.SetActive(false);
                }
                // Each true condition lights the marker at the same position; markers past the
                // list's count stay off from the reset above.
                for (int i = 0; i < nlist.Count; i++)
                {
                    tran.Find("Stars/" + (i + 1)).gameObject.SetActive(nlist[i]);
                }
            }
            else
            {
                //精英难度的通关信息
                List<bool> elist = SingletonManager<StoryMgr>.instance.GetStoryPassedConditions(SingletonManager<StoryMgr>.instance.GetEliteID(data.ID));
                for (int i = 0; i < 6; i++)
                {
                    tran.Find("Stars/" + (i + 1)).gameObject.SetActive(false);
                }
                for (int i = 0; i < nlist.Count; i++)
                {
                    tran.Find("Stars/" + (i + 1)).gameObject.SetActive(nlist[i]);
                }
                // Elite condition i maps to marker i+4, so the second elite condition lights
                // Stars/5.
                for (int i = 0; i < elist.Count; i++)
                {
                    tran.Find("Stars/" + (i + 4)).gameObject.SetActive(elist[i]);
                }
            }
        }
        else
        {
            // Locked chapters still show the container, with all six markers off.
            tran.Find("Stars").gameObject.SetActive(true);
            for (int i = 0; i < 6; i++)
            {
                tran.Find("Stars/" + (i + 1)).gameObject.SetActive(false);
            }
        }
    }

    void RefreshStory()
    {
        int maxID;
        // Items cover levels 0 through MaxLevel inclusive, so MaxLevel 2 builds items 0, 1 and 2.
        maxID = SingletonManager<StoryMgr>.instance.MaxLevel + 1;
        for (int i = 0; i < maxID; i++)
        {
            int id = SingletonManager<StoryMgr>.instance.GetNormalStoryIDByLv(i);
            var storyData = Singleton<HurdleLevelBaseManager>.instance.Find(id);

            // Children are named by level index, so existing items are reused across refreshes and
            // only new levels are cloned.
            GameObject go = Find("List/View/Content/" + i);
            if (null == go)
            {
                go = GameObject.Instantiate(m_levelOrigin);
                go.name = i.ToString();
                // SetParent keeps the world transform by default, so local scale, position and
                // rotation are reset to fit under the content.
                go.transform.SetParent(m_contentRt);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
            }

            Util.Log("ID:" + id + " Name:" + storyData.Name + " Lv:" + storyData.Lv);
            Register(go, true).onClick = OnStory;
            // Open chapters are drawn white and may raise m_maxLV; locked ones turn grey but stay
            // clickable, so OnStory can explain the unlock condition.
            if (SingletonManager<StoryMgr>.instance.IsStoryOpen(id))
            {
                if (storyData.Lv > m_maxLV)
                {
                    m_maxLV = storyData.Lv;
                }
                go.transform.Find("Story").GetComponent<Image>().color = Color.white;
            }
            else
            {
                go.transform.Find("Story").GetComponent<Image>().color = Color.grey;
            }
            RefreshStoryItem(go, storyData);
        }

        m_mono.StartCoroutine(FocusMaxLv());
    }

    IEnumerator FocusMaxLv()
    {
        yield return new WaitForSeconds(0.2f);
        // Requires a child whose name equals m_maxLV.
        var go = m_contentRt.Find(m_maxLV + "").gameObject;
        Util.Log("Focus To gameobj:" + go.name);

        RectTransform childRt = go.GetComponent<RectTransform>();
        Util.Log("OffsetX:" + -m_maxLV * childRt.rect.width);
        // Width 400 and m_maxLV 3 give x = -1200 + 20 = -1180, which brings that item to the left
        // side of the view.
        m_contentRt.anchoredPosition = new Vector2(-m_maxLV * childRt.rect.width + 20, 0);

        // The guide becomes a child of the focused item, so it follows that item's scale and fade;
        // OnUpdate then bobs it around (220, 250) within the item.
        m_guideObj.transform.SetParent(go.transform);
        m_guideObj.transform.localScale = Vector2.one;

        int id = SingletonManager<StoryMgr>.instance.GetNormalStoryIDByLv(m_maxLV);
        var storyData = Singleton<HurdleLevelBaseManager>.instance.Find(id);
        m_guideObj.transform.Find("Text").GetComponent<Text>().text = string.Format(Util.GetContent("Story_Guide"), storyData.Name);
    }

    void OnRefreshStories(params object[] param)
    {
        RefreshStar();
        RefreshStory();
    }

    void OnClickClose(GameObject go, PointerEventData data)
    {
        Close();

        // The main window is created only if it is not already showing, so a second one is never
        // opened.
        if (SingletonWindow<MainWindow>.instance == null || !SingletonWindow<MainWindow>.instance.IsShow)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow, null, true);
        }
    }

    void OnStory(GameObject go, PointerEventData eventData)
    {
        Util.Log("OnStory" + go.name);
        // Item names are level indices, converted back to the normal-difficulty story ID.
        int id = SingletonManager<StoryMgr>.instance.GetNormalStoryIDByLv(Convert.ToInt32(go.name));
        if (SingletonManager<StoryMgr>.instance.IsStoryOpen(id))
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.SelectStoryWindow, null, true, id);
        }
        else
        {
            int preid = SingletonManager<StoryMgr>.instance.GetPreID(id);
            HurdleLevelBase hurdleData = Singleton<HurdleLevelBaseManager>.instance.Find(id);
            // The star requirement is shown only when stars are short and the previous chapter is
            // open; every other locked case names the previous chapter instead, even when stars
            // are also short.
            if (hurdleData.OpenStar > SingletonManager<UserMgr>.instance.StarNum && SingletonManager<StoryMgr>.instance.IsStoryOpen(preid))
            {
                SingletonWindow<FloatTipWindow>.instance.Show(string.Format(Util.GetContent("OpenCondition2"), hurdleData.OpenStar));
            }
            else
            {
                HurdleLevelBase data = Singleton<HurdleLevelBaseManager>.instance.Find(preid);
                SingletonWindow<FloatTipWindow>.instance.Show(string.Format(Util.GetContent("OpenCondition1"), data.Name));
            }
        }
    }
}
