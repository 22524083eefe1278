/*
 * Runs the petal-plucking scene: a Spine face and two hands react as the player drags petals off a
 * generated flower. Petal clones are made from three hidden template petals and layered by sorting
 * order relative to DrawWindow. The outcome is set in advance with SetResult. Each DropPetal
 * alternates the yes/no reaction so that the last petal's reaction matches that outcome. DropOver
 * then plays the final win or lose animation, and Restart destroys the petals and builds a new
 * flower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class Flower
{

    private int m_petalsNum;
    private RectTransform m_petalsParent;
    private List<GameObject> m_originPetals = new List<GameObject>();

    private MeshRenderer m_faceRender;
    private SkeletonAnimation m_faceSkel;
    private MeshRenderer m_leftHandRender;
    private SkeletonAnimation m_leftHandSkel;
    private MeshRenderer m_rightHandRender;
    private SkeletonAnimation m_rightHandSkel;

    private List<GameObject> m_petals = new List<GameObject>();
    private List<int> m_dropeList = new List<int>();

    private bool m_curIsLove = false;
    private bool m_result = false;

    /// <summary>
    /// Sorting offsets from DrawWindow's order are: hands +1, templates and inner ring +2, outer
    /// ring +3, face +4. This puts the face above the petals and the hands behind them.
    /// </summary>
    public Flower(GameObject face,GameObject lefthand,GameObject righthand,GameObject petals)
    {
        m_originPetals.Clear();
        m_petals.Clear();
        m_dropeList.Clear();

        //人物设置
        m_faceRender = face.GetComponent<MeshRenderer>();
        m_leftHandRender = lefthand.GetComponent<MeshRenderer>();
        m_rightHandRender = righthand.GetComponent<MeshRenderer>();
        m_faceSkel = face.GetComponent<SkeletonAnimation>();
        m_leftHandSkel = lefthand.GetComponent<SkeletonAnimation>();
        m_rightHandSkel = righthand.GetComponent<SkeletonAnimation>();
        m_faceRender.sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + 4;
        m_leftHandRender.sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + 1;
        m_rightHandRender.sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + 1;
        m_faceSkel.state.SetAnimation(0, "Idle", true);
        m_leftHandSkel.state.SetAnimation(0, "Idle", true);
        m_rightHandSkel.state.SetAnimation(0, "Idle", true);

        //花瓣设置
        m_petalsParent = petals.GetComponent<RectTransform>();
        for (int i = 0; i < 3; i++)
        {
            int k = i + 1;
            // Expects children named o1, o2 and o3 under the petals object. They stay inactive and
            // are only used as templates for cloning.
            GameObject t1 = petals.transform.Find("o" + k).gameObject;
            t1.GetComponent<Canvas>().sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + 2;
            m_originPetals.Add(t1);
            t1.SetActive(false);
        }
        GenPetals();
    }

    public int PetalsNum
    {
        get
        {
            return m_petalsNum;
        }

    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void Restart()
    {
        for (int i = 0; i < m_petals.Count; i++)
        {
            UnityEngine.Object.Destroy(m_petals[i]);
        }
        m_faceSkel.state.SetAnimation(0, "Idle", true);
        m_leftHandSkel.state.SetAnimation(0, "Idle", true);
        m_rightHandSkel.state.SetAnimation(0, "Idle", true);
        m_petals.Clear();
        m_dropeList.Clear();
        GenPetals();
    }

    private void GenOnePetal(int idx,float angle,int petalType,int layoutidx)
    {
        GameObject t1 = GameObject.Instantiate(m_originPetals[petalType]);
        t1.transform.SetParent(m_petalsParent);
        // The clone's name is its index in m_petals, which DragPetal parses back into an index.
        t1.name = idx + "";
        t1.transform.localPosition = Vector3.zero;
        t1.transform.localScale = Vector3.one;
        t1.transform.localEulerAngles = new Vector3(0,0, angle);
        t1.GetComponent<Canvas>().sortingOrder = SingletonWindow<DrawWindow>.instance.SortingOrder + layoutidx;
        t1.SetActive(true);
        m_petals.Add(t1);
    }

    private void GenSingeLayoutPetals(int num)
    {
        // Integer Range excludes the maximum, so this picks template 1 or 2.
        int curType = UnityEngine.Random.Range(1,3) ;
        float angle = 360 / num;
        for (int i = 0; i < num; i++)
        {
            GenOnePetal(i,angle * i,curType,2);
        }
    }

    private void GenMultiLayoutPetals(int num)
    {
        // The first ring takes half the petals rounded up, but at least 9. For example, 16 petals
        // split 9 and 7, and 24 split 12 and 12.
        int num1 = Mathf.Max(Convert.ToInt32(Mathf.Ceil(num/2f)),9);
        int curType1 = UnityEngine.Random.Range(0, 3);
        float angle1 = 360f / num1;
        for (int i = 0; i < num1; i++)
        {
            GenOnePetal(i, angle1 * i, curType1,2);
        }

        int curType2 = UnityEngine.Random.Range(0, 3);
        while (curType2 == curType1)
        {
            curType2 = UnityEngine.Random.Range(0, 3);
        }
        // The second ring rotates by angle1 * i with i starting at num1. Consecutive values of i
        // still hit every one of the num - num1 evenly spaced positions, and the half-step offset
        // places them between the inner ring's petals.
        angle1 = 360f / (num - num1);
        for (int i = num1; i < num; i++)
        {
            GenOnePetal(i, angle1 * i + angle1 / 2, curType2, 3);
        }
    }

    /// <summary>
    /// 生成初始化花瓣
    /// </summary>
    private void GenPetals()
    {
        // Integer Range excludes 25, so a flower has 16 to 24 petals.
        int number = UnityEngine.Random.Range(16, 25);
        m_petalsNum = number;
        GenMultiLayoutPetals(m_petalsNum);
    }

    public GameObject GetPetals(int i)
    {
        if (i < 0 || i >= m_petals.Count) return null;
        return m_petals[i];
    }

    /// <summary>
    /// 设置拖拽的花瓣位置
    /// </summary>
    public void DragPetal(string idx,Vector2 pos)
    {
        float wratio = Singleton<PanelManager>.instance.RefWidth / Screen.width;
        float hratio = Singleton<PanelManager>.instance.RefHeight / Screen.height;
        // Scales the screen position to the reference resolution and moves the origin to its
        // center. With the screen at reference size, the screen's center maps to (0, 0).
        Vector2 logicPos = new Vector2(pos.x * wratio,pos.y * hratio) - new Vector2(Singleton<PanelManager>.instance.RefWidth / 2, Singleton<PanelManager>.instance.RefHeight / 2);
        int idx1 = Convert.ToInt32(idx);
        m_petals[idx1].GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
        m_petals[idx1].GetComponent<RectTransform>().anchoredPosition = logicPos;
    }


    /// <summary>
    /// 松手后的花瓣滑落
    /// </summary>
    public void DropPetal(int i)
    {
        Main.AudioManager.StopBgm();
        // Recorded so that IsDroping can report petals that have already been released.
        m_dropeList.Add(i);
        if (m_curIsLove)
        {
            m_faceSkel.state.SetAnimation(0, "Yes", false);
            m_leftHandSkel.state.SetAnimation(0, "Yes", false);
            m_rightHandSkel.state.SetAnimation(0, "Yes", false);
            Main.AudioManager.Stop(SoundID.PetalUnlove);
            Main.AudioManager.Play(SoundID.PetalLove, false, null);
        }
        else
        {
            m_faceSkel.state.SetAnimation(0, "No", false);
            m_leftHandSkel.state.SetAnimation(0,"No", false);
            m_rightHandSkel.state.SetAnimation(0, "No", false);
            Main.AudioManager.Stop(SoundID.PetalLove);
            Main.AudioManager.Play(SoundID.PetalUnlove, false, null);
        }
        // Flips after each drop, so the reactions alternate yes, no, yes and so on.
        m_curIsLove = !m_curIsLove;
    }

    public bool IsDroping(int i)
    {
        return m_dropeList.Contains(i);
    }

    public void DropOver()
    {
        if (m_result)
        {
            Main.AudioManager.Play(SoundID.FlowerSmile, false, null);
            // A win animates the face and left hand, while a loss animates the face and right
            // hand.
            m_faceSkel.state.SetAnimation(0, "Win", true);
            m_leftHandSkel.state.SetAnimation(0, "Win", true);
        }
        else
        {
            Main.AudioManager.Play(SoundID.FlowerCry, false, null);
            m_faceSkel.state.SetAnimation(0, "Lose", true);
            m_rightHandSkel.state.SetAnimation(0, "Lose", true);
        }
    }
    public void SetResult(bool result)
    {
        m_result = result;
        // Uses the current petal count, so it must be called after GenPetals or Restart. For
        // example, with 16 petals and result true, the flag starts false and drop 1 shows No. It
        // flips 15 times before drop 16, which shows Yes. With an odd count the flag starts equal
        // to the result, and the last drop comes after an even number of flips, so it shows the
        // result too.
        m_curIsLove = m_petalsNum % 2 == 0 ? !result : result;
    }
}
