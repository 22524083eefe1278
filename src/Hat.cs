/*
 * Drives one hat on a row of three slots: raising and lowering its body and shadow, showing one of
 * three kit images, popping in a right or wrong mark, and swapping it to another slot. A swap
 * tweens X linearly while two sequences push Y and scale out and back. A timer set just past the
 * tween length commits the new slot, resets draw order and raises HatMoveOver. The latest tweens
 * and that timer are kept in fields so Pause and Resume can hold and continue them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class Hat : IDisposable
{
    private static float m_raisingTime = 0.6f;
    /// <summary>
    /// Set as soon as Up or Down starts, not when the tween ends, so it reports the target state
    /// and makes repeated calls no-ops.
    /// </summary>
    private bool m_isRaise = false;
    private HatPos m_pos;
    private RectTransform m_hat;
    private RectTransform m_body;
    private RectTransform m_shadow;
    private Canvas m_canvas;
    private Tweener m_posTweener;
    private Tweener m_scaleTweener;
    private Tweener m_shadowTweener;
    private Sequence m_moveSeq;
    private Sequence m_scaelSeq;
    private Timer m_moveOverTimer;
    private List<GameObject> m_kitsList;
    private GameObject m_rightGo;
    private GameObject m_wrongGo;

    /// <summary>
    /// Needs children named Hat, Shadow, Kits1 to Kits3, Right and Wrong; kits start hidden, and
    /// the resting layer sits between Move's back and front layers.
    /// </summary>
    public Hat(GameObject go, HatPos pos)
    {
        m_isRaise = false;
        m_pos = pos;
        m_hat = go.GetComponent<RectTransform>();
        m_canvas = go.GetComponent<Canvas>();
        m_body = go.transform.Find("Hat").GetComponent<RectTransform>();
        m_shadow = go.transform.Find("Shadow").GetComponent<RectTransform>();
        m_canvas.sortingOrder = SearchWindow.instance.SortingOrder + 2;

        m_kitsList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            int idx = i + 1;
            GameObject kitsGo = go.transform.Find("Kits" + idx).gameObject;
            m_kitsList.Add(kitsGo);
            kitsGo.SetActive(false);
        }
        m_rightGo = go.transform.Find("Right").gameObject;
        m_wrongGo = go.transform.Find("Wrong").gameObject;

    }
    public static float RaisingTime { get { return m_raisingTime; } }
    public bool Raised { get { return m_isRaise; } }
    public HatPos Pos { get { return this.m_pos; } }

    public void SetRoundResult(bool right)
    {
        GameObject go = right ? m_rightGo : m_wrongGo;
        RectTransform rtf = go.GetComponent<RectTransform>();
        // Starts five times larger and fully transparent, then over 0.2 s shrinks to normal with
        // an OutBack overshoot while fading to opaque white.
        rtf.localScale = Vector2.one * 5;
        go.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0);
        go.SetActive(true);
        rtf.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        go.GetComponent<Image>().DOColor(Color.white, 0.2f).SetEase(Ease.Linear);

    }
    public void HideRoundResult()
    {
        m_rightGo.SetActive(false);
        m_wrongGo.SetActive(false);
    }
    public void SetKitsShow(int index, bool isshow = true)
    {
        m_kitsList[index].SetActive(isshow);
    }
    public bool IsKitsShow(int index)
    {
        return m_kitsList[index].activeSelf;
    }
    public void HideAllKits()
    {
        for (int i = 0; i < m_kitsList.Count; i++)
        {
            m_kitsList[i].SetActive(false);
        }
    }
    public void Up()
    {
        if (m_isRaise) { return; }
        m_isRaise = true;
        // Body lifts to Y 250 and grows 4%, the shadow grows 5%, all over RaisingTime.
        m_posTweener = m_body.DOAnchorPosY(250, m_raisingTime);
        m_scaleTweener = m_body.DOScale(1.04f, m_raisingTime);
        m_shadowTweener = m_shadow.DOScale(1.05f, m_raisingTime);
    }
    public void Down()
    {
        if (!m_isRaise) { return; }
        m_isRaise = false;
        m_posTweener = m_body.DOAnchorPosY(0, m_raisingTime);
        m_scaleTweener = m_body.DOScale(1f, m_raisingTime);
        m_shadowTweener = m_shadow.DOScale(1f, m_raisingTime);
    }
    public void Move(HatPos dest, bool isfront, float time)
    {
        // Returns before the timer is made, so no HatMoveOver event is raised for a same-slot
        // move.
        if (dest == m_pos) { return; }
        Main.AudioManager.Play(SoundID.SearchHatMove);
        float destX = 0;
        float destY = 0;
        float destScale = 1;

        // Moves touching the middle travel half as far, so they use a smaller arc: front dips to Y
        // -120 at 1.1 scale, back rises to 80 at 0.95, versus -180/1.3 and 120/0.8 for Left to
        // Right.
        if (dest == HatPos.Middle || m_pos == HatPos.Middle)
        {
            destY = isfront ? -120 : 80;
            destScale = isfront ? 1.1f : 0.95f;
        }
        else
        {
            destY = isfront ? -180 : 120;
            destScale = isfront ? 1.3f : 0.8f;
        }
        // Front draws at +3 and back at +1, around the resting +2, so swapping hats overlap
        // correctly.
        int sortingIndex = isfront ? 3 : 1;
        m_canvas.sortingOrder = SearchWindow.instance.SortingOrder + sortingIndex;
        switch (dest)
        {
            case HatPos.Left:
                destX = -390;
                break;
            case HatPos.Middle:
                destX = 0;
                break;
            case HatPos.Right:
                destX = 390;
                break;
        }
        m_posTweener = m_hat.DOAnchorPosX(destX, time).SetEase(Ease.Linear);
        // Fires 0.1 s after the tweens end: for time 0.5 the slot is committed at 0.6 s.
        m_moveOverTimer = new Timer(time + 0.1f, 1, () =>
        {
            MoveOver(dest);
        });
        m_moveOverTimer.Start();
        m_moveSeq = DOTween.Sequence();
        m_scaelSeq = DOTween.Sequence();
        // Each half takes time/2: OutCubic out to the arc peak, then OutBack back to Y 0 and scale
        // 1.
        m_moveSeq.Append(m_hat.DOAnchorPosY(destY, time / 2).SetEase(Ease.OutCubic)).Append(m_hat.DOAnchorPosY(0, time / 2).SetEase(Ease.OutBack));
        m_scaelSeq.Append(m_hat.DOScale(destScale, time / 2).SetEase(Ease.OutCubic)).Append(m_hat.DOScale(1f, time / 2).SetEase(Ease.OutBack));

    }
    /// <summary>
    /// Pos keeps the old slot for the whole animation, until this runs.
    /// </summary>
    private void MoveOver(HatPos pos)
    {
        m_pos = pos;
        m_canvas.sortingOrder = SearchWindow.instance.SortingOrder + 2;
        EventManager.instance.NotifyUIEvent(UIEventType.HatMoveOver);

    }
    public void Dispose()
    {
        m_body = null;
        m_shadow = null;
    }
    public void Pause()
    {
        Util.Log("Hat Pause" + Time.timeSinceLevelLoad);
        if (m_posTweener != null) { m_posTweener.Pause(); }
        if (m_scaleTweener != null) { m_scaleTweener.Pause(); }
        if (m_shadowTweener != null) { m_shadowTweener.Pause(); }
        if (m_moveOverTimer != null) { m_moveOverTimer.Pause(); }
        if (m_moveSeq != null) { m_moveSeq.Pause(); }
        if (m_scaelSeq != null) { m_scaelSeq.Pause(); }
    }
    public void Resume()
    {
        if (m_posTweener != null) { m_posTweener.Play(); }
        if (m_scaleTweener != null) { m_scaleTweener.Play(); }
        if (m_shadowTweener != null) { m_shadowTweener.Play(); }
        if (m_moveOverTimer != null) { m_moveOverTimer.Resume(); }
        if (m_moveSeq != null) { m_moveSeq.Play(); }
        if (m_scaelSeq != null) { m_scaelSeq.Play(); }
    }


}
