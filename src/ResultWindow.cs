/*
 * Shows the stage result over the battle screen. It lists the level's three goals, stamps the
 * passed ones in turn with a sound, and counts the gold label up from zero. Continue closes the
 * scene, refreshes level info and opens either the story window or the main window.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResultWindow : SingletonWindow<ResultWindow>
{
    public override string bundle
    {
        get
        {
            return "Result";
        }
    }

    /// <summary>
    /// Three format strings in task order, built when the window object is created; index i fills
    /// the label of Task(i+1).
    /// </summary>
    private string[] conditionsTxt = {
        Util.GetContent("PassStage"),
        Util.GetContent("CollectGold"),
        Util.GetContent("PassInMinute")
    };

    public override void OnInit()
    {
        // Ten above BattleWindow, so the result draws over the battle UI.
        SortingOrder = SingletonWindow<BattleWindow>.instance.SortingOrder + 10;
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        Util.OutBounceEffect(m_gameObject.transform);

        HurdleLevelBase LevelInfo = Singleton<HurdleLevelBaseManager>.instance.Find(Singleton<SceneManager>.instance.CurStoryID, -1, -1, -1);
        List<bool> eva = Singleton<SceneManager>.instance.Evaluate;

        // Index 0 is a placeholder for the plain pass goal, and index 2 is replaced by the time
        // text in the loop.
        int[] evaCondition = new int[] { 0, LevelInfo.StandardGoldCoin, LevelInfo.StandardTime / 60 };

        List<int> passedConditionList = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            if (i == 2)
            {
                // The time goal is split into minutes and seconds. For example, 150 gives 2 and
                // 30, so both parts are shown; 120 gives 2 and 0, so only minutes with a different
                // suffix.
                int m = LevelInfo.StandardTime / 60;
                int s = LevelInfo.StandardTime % 60;
                string tip = m + "分" + ((s == 0) ? "钟" : s +"秒");
                Find<Text>("Panel/Conditions/Task" + (i + 1) + "/Text").text = string.Format(conditionsTxt[i], tip);
            }
            else
            {
                Find<Text>("Panel/Conditions/Task" + (i + 1) + "/Text").text = string.Format(conditionsTxt[i], evaCondition[i]);
            }

            Find("Panel/Conditions/Task" + (i + 1) + "/Passed").SetActive(false);
            // Evaluate must hold at least three flags, one per goal. Passed stamps start
            // transparent and ten times larger so they can animate in.
            if (eva[i])
            {
                passedConditionList.Add(i + 1);
                Find("Panel/Conditions/Task" + (i + 1) + "/Passed").SetActive(true);
                Find<Image>("Panel/Conditions/Task" + (i + 1) + "/Passed").color = new Color(1, 1, 1, 0);
                Find<RectTransform>("Panel/Conditions/Task" + (i + 1) + "/Passed").localScale = Vector3.one*10;
            }
        }

        float interval=0.2f;
        for (int i = 0; i < passedConditionList.Count; i++)
        {
            int idx = passedConditionList[i];
            // The float tween serves only as a delay of i * 0.2s. Passed goals 1 and 3 therefore
            // stamp at 0s and 0.2s, in list order, not by goal number.
            DOVirtual.Float(0, 1, i * interval, null).onComplete = delegate
            {
                // The window may close before the delay ends, so the stamp is skipped once its
                // GameObject is gone.
                if (m_gameObject == null)
                {
                    return;
                }
                Find<Image>("Panel/Conditions/Task" + idx + "/Passed").DOColor(Color.white, 0.25f);
                Main.AudioManager.Play(SoundID.GetStarSound);
                Find<RectTransform>("Panel/Conditions/Task" + idx + "/Passed").DOScale(1,0.25f).SetEase(Ease.OutCirc);
            };
        }

        float myfloat = 0f;
        DG.Tweening.Core.DOGetter<float> getter = delegate
        {
            return myfloat;
        };
        DG.Tweening.Core.DOSetter<float> setter = delegate (float x) {
            if (m_gameObject == null)
            {
                return;
            }
            int n = Mathf.RoundToInt(x);
            Find<Text>("Panel/Gold/Text").text = n.ToString();
        };
        // Tweens from the getter's 0 up to the earned gold over 0.8s, rounding each step for the
        // label.
        DOTween.To(getter, setter, Singleton<GoldManager>.instance.GoldNum, 0.8f);
    }

    /// <summary>
    /// 注册事件
    /// </summary>
    public override void RegistEvents()
    {
        Register(Find("Panel/Continue")).onClick = OnClickContinue;
        base.RegistEvents();
    }

    private void OnClickContinue(GameObject go, PointerEventData d)
    {
        Singleton<SceneManager>.instance.Close();
        
        SingletonManager<StoryMgr>.instance.GetLevelInfo();

        // The story window opens only for a dungeon battle at guide step 2 with the mission window
        // not showing; every other case returns to the main window.
        if (Singleton<SceneManager>.instance.BattleModel == BattleModel.Dungeon && SingletonManager<UserMgr>.instance.GuideStep == 2 && !SingletonManager<MissionMgr>.instance.IsShowMissionWindow)
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.StoryWindow);
        }
        else
        {
            Singleton<WindowFactory>.instance.CreateWindow(WindowType.MainWindow);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
