/*
 * Shows two ranking tabs, players and unions, inside one window. The tab buttons and OnShow switch
 * panels and start a coroutine that first tells RankMgr the list was viewed. The coroutine then
 * fills the rows from RankMgr's data. Rows are pooled: existing children of the scroll content are
 * reused, extra rows are cloned from the first child, and rows beyond the data are hidden. Each
 * coroutine builds one row per frame. Union rows also carry a button that either shows the
 * membership state or, for another union with room, sends a request to switch to it.
 */
using UnityEngine;
using Contract.Entity;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class RankWindow : SingletonWindow<RankWindow>
{
    public GameObject playerRankGo;
    public GameObject unionRankGo;
    public GameObject emptyUnionRankGo;
    public Text mineRankTxt;
    public Text mineUnionRankTxt;
    public Transform playerRankItemParent;
    public Transform unionRankItemParent;
    public GameObject userRankTabRedPoint;
    public GameObject unionRankTabRedPoint;

    public override string bundle
    {
        get
        {
            return "rank";
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        // Each Content transform must already hold at least one row, because new rows are cloned
        // from child 0.
        playerRankItemParent = Find("Container/PersonalRank/Scroll View/Viewport/Content").transform;
        unionRankItemParent = Find("Container/UnionRank/Scroll View/Viewport/Content").transform;

        playerRankGo = Find("Container/PersonalRank").gameObject;
        unionRankGo = Find("Container/UnionRank").gameObject;
        emptyUnionRankGo = Find("Container/EnptyUnionRank").gameObject;
        // Shown later only when the union list is empty.
        emptyUnionRankGo.SetActive(false);

        mineRankTxt = Find<Text>("Container/PersonalRank/Bottom/CurRankTxt/CurRankTxt");
        mineUnionRankTxt = Find<Text>("Container/UnionRank/Bottom/CurRankTxt/CurRankTxt");

        userRankTabRedPoint = Find("Container/TabPanel/PersonalRankTabBtn/Point");
        unionRankTabRedPoint = Find("Container/TabPanel/UnionRankTabBtn/Point");

        Register(Find("TopContainer/ReturnBtn")).onClick = (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            Singleton<WindowManager>.instance.CloseWindow(WindowType.RankWindow);
        };

        Register(Find("Container/TabPanel/PersonalRankTabBtn")).onClick = (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            playerRankGo.SetActive(true);
            unionRankGo.SetActive(false);
            // The coroutine runs on m_mono because the window itself is not a MonoBehaviour that
            // can host one.
            m_mono.StartCoroutine(ShowUserRank());
        };

        Register(Find("Container/TabPanel/UnionRankTabBtn")).onClick = (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            playerRankGo.SetActive(false);
            unionRankGo.SetActive(true);
            m_mono.StartCoroutine(ShowUnionRank());
        };
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);

        // Both labels are blanked so no stale rank shows before the coroutine writes the current
        // one.
        mineUnionRankTxt.text = string.Empty;
        mineRankTxt.text = string.Empty;

        // Any parameter at all selects the union tab; none selects the personal tab.
        if (param.Length == 0)
        {
            Find("Container/TabPanel/PersonalRankTabBtn").GetComponent<Toggle>().isOn = true;
            playerRankGo.SetActive(true);
            unionRankGo.SetActive(false);
            m_mono.StartCoroutine(ShowUserRank());

        }
        else
        {
            Find("Container/TabPanel/UnionRankTabBtn").GetComponent<Toggle>().isOn = true;
            playerRankGo.SetActive(false);
            unionRankGo.SetActive(true);
            m_mono.StartCoroutine(ShowUnionRank());
        }

        // Tab red points reflect RankMgr's change flags here and again on every
        // OnRankRedPointChange event.
        userRankTabRedPoint.SetActive(SingletonManager<RankMgr>.instance.IsUserRankChange());
        unionRankTabRedPoint.SetActive(SingletonManager<RankMgr>.instance.IsUnionRankChange());
    }

    public override void RegistEvents()
    {
        // A union switch closes this window and opens the union window in its place.
        RegistEvent(UIEventType.OnTurnUnion, a => {
            Singleton<WindowManager>.instance.CloseWindow(WindowType.RankWindow);
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.UnionWindow);
        });

        RegistEvent(UIEventType.OnRankRedPointChange, delegate
        {
            userRankTabRedPoint.SetActive(SingletonManager<RankMgr>.instance.IsUserRankChange());
            unionRankTabRedPoint.SetActive(SingletonManager<RankMgr>.instance.IsUnionRankChange());
        });
        base.RegistEvents();
    }

    IEnumerator ShowUserRank()
    {
        // Marks the user ranking as viewed before the data is read, which is also when RankMgr's
        // change flags can clear.
        SingletonManager<RankMgr>.instance.ViewUserRank();
        SingletonManager<UserMgr>.instance.SeeTaskItem(2);

        // Here -1 means the player is unranked; the union index below uses 0 instead.
        if (SingletonManager<RankMgr>.instance.m_mineRankingIndex == -1)
        {
            mineRankTxt.text = Util.GetContent("NotInRank");
        }
        else
        {
            mineRankTxt.text = SingletonManager<RankMgr>.instance.m_mineRankingIndex.ToString();
        }

        for (int i = 0; i < SingletonManager<RankMgr>.instance.PlayerRankingData.Count; i++)
        {
            // A row for index i exists when there are at least i+1 children. For example, with 3
            // children and 5 entries, rows 0-2 are reused and rows 3 and 4 are cloned.
            if(playerRankItemParent.childCount >= i + 1)
            {
                // Even rows get the darker grey and odd rows the lighter one, giving alternating
                // stripes.
                if (i % 2 == 0)
                {
                    playerRankItemParent.GetChild(i).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    playerRankItemParent.GetChild(i).GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
                }
                playerRankItemParent.GetChild(i).gameObject.SetActive(true);
                ShowUserRankItem(playerRankItemParent.GetChild(i), SingletonManager<RankMgr>.instance.PlayerRankingData[i]);
            }
            else
            {
                
                // The clone copies child 0's active state, which the first pass has already set
                // active, so no SetActive call is needed.
                GameObject obj = GameObject.Instantiate(playerRankItemParent.GetChild(0).gameObject);
                obj.transform.SetParent(playerRankItemParent);
                // SetParent keeps world space by default, so local position and scale are reset to
                // fit the layout.
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                if (i % 2 == 0)
                {
                    obj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    obj.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
                }
                ShowUserRankItem(obj.transform, SingletonManager<RankMgr>.instance.PlayerRankingData[i]);
            }
            
            // Waiting for the end of frame spreads row building across frames, one row each.
            yield return new WaitForEndOfFrame();
        }
        // Rows left from a longer list shown earlier are hidden.
        for (int i = SingletonManager<RankMgr>.instance.PlayerRankingData.Count; i < playerRankItemParent.childCount; i++)
        {
            playerRankItemParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    void ShowUserRankItem(Transform trans, UserRankingEntity data)
    {
        emptyUnionRankGo.SetActive(false);

        trans.Find("RankTxt").GetComponent<Text>().text = data.index.ToString();
        trans.Find("NickNameTxt").GetComponent<Text>().text = data.Name.ToString();
        trans.Find("ChargeActivityTxt").GetComponent<Text>().text = data.ActiveValue.ToString();
    }

    IEnumerator ShowUnionRank()
    {
        SingletonManager<RankMgr>.instance.ViewUnionRank();
        SingletonManager<UserMgr>.instance.SeeTaskItem(3);
        // 0 marks an unranked union.
        if (SingletonManager<RankMgr>.instance.m_mineUnionRankingIndex == 0)
        {
            mineUnionRankTxt.text = Util.GetContent("NotInRank");
        }
        else
        {
            mineUnionRankTxt.text = SingletonManager<RankMgr>.instance.m_mineUnionRankingIndex.ToString();
        }

        if (SingletonManager<RankMgr>.instance.UnionRankingData.Count == 0)
        {
            emptyUnionRankGo.SetActive(true);
            unionRankGo.SetActive(false);
            yield break;
        }

        for (int i = 0; i < SingletonManager<RankMgr>.instance.UnionRankingData.Count; i++)
        {
            if(unionRankItemParent.childCount >= i + 1)
            {
                if (i % 2 == 0)
                {
                    unionRankItemParent.GetChild(i).GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    unionRankItemParent.GetChild(i).GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
                }
                unionRankItemParent.GetChild(i).gameObject.SetActive(true);
                ShowUnionRankItem(unionRankItemParent.GetChild(i), SingletonManager<RankMgr>.instance.UnionRankingData[i]);
            }
            else
            {
                GameObject obj = GameObject.Instantiate(unionRankItemParent.GetChild(0).gameObject);
                obj.transform.SetParent(unionRankItemParent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                if (i % 2 == 0)
                {
                    obj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    obj.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
                }
                ShowUnionRankItem(obj.transform, SingletonManager<RankMgr>.instance.UnionRankingData[i]);
            }

            yield return new WaitForEndOfFrame();
        }
        for (int i = SingletonManager<RankMgr>.instance.UnionRankingData.Count; i < unionRankItemParent.childCount; i++)
        {
            unionRankItemParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    void ShowUnionRankItem(Transform trans, GuildEntity data)
    {
        trans.Find("RankTxt").GetComponent<Text>().text = data.NewRanking.ToString();
        trans.Find("UnionNameTxt").GetComponent<Text>().text = data.Name.ToString();
        trans.Find("UnionOwnerTxt").GetComponent<Text>().text = data.PresidentName.ToString();
        trans.Find("MemberTxt").GetComponent<Text>().text = data.CurrentMember.ToString() + "/" + data.MaxMember.ToString();
        // A larger ranking number means a lower place. For example, old 5 and new 3 shows the up
        // arrow; equal values show neither arrow.
        trans.Find("StateImage_down").gameObject.SetActive(data.NewRanking > data.OldRanking);
        trans.Find("StateImage_up").gameObject.SetActive(data.NewRanking < data.OldRanking);
        // A reused row keeps no change handler of the union shown in it before.
        Register(trans.Find("Button").gameObject).onClick = null;
        // The own-union check comes first, so the player's union reads as joined even when it is
        // full.
        if(data.ID == SingletonManager<UnionMgr>.instance.UserUnionInfo.ID)
        {
            trans.Find("Button/Text").GetComponent<Text>().text = Util.GetContent("Joined");
        }
        else if(data.CurrentMember >= data.MaxMember)
        {
            trans.Find("Button/Text").GetComponent<Text>().text = Util.GetContent("UnionMax");
        }
        else
        {
            trans.Find("Button/Text").GetComponent<Text>().text = Util.GetContent("ChangeUnion");
            // Only unions that can be joined get a click handler; the other two cases keep the
            // handler cleared just above.
            OnClickChangeUnion(trans.Find("Button").gameObject, data.ID);
        }
    }

    void OnClickChangeUnion(GameObject go, int newUnionID)
    {
        // Each row's closure captures its own union ID, so a reused row sends only the ID it
        // currently shows.
        Register(go).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) =>
        {
            SingletonManager<UnionMgr>.instance.TurnUnion(newUnionID);
        };
    }
}
