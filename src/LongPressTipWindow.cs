/*
 * Shows a tip at a given anchored position and keeps it only while a finger is down: each update
 * closes it once no touches remain. The background is resized after the frame to wrap the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LongPressTipWindow : SingletonWindow<LongPressTipWindow>
{
    public Image    m_bg;
    public Text     m_tipText;

    public override string bundle
    {
        get
        {
            return "longPressTip";
        }
    }

    public override void OnUpdate()
    {
        if (Input.touchCount == 0)
            this.Close();
    }

    public override void OnInit()
    {
        this.m_bg       = this.Find<Image>("background");
        this.m_tipText  = this.Find<Text>("Text");

        base.OnInit();
    }

    public void ShowLongPressTip(string text, Vector2 pos)
    {
        (this.m_gameObject.transform as RectTransform).anchoredPosition = pos;
        this.m_tipText.text = text;

        m_mono.StartCoroutine(AdjustSize());
    }

    System.Collections.IEnumerator AdjustSize()
    {
        // Waits until the frame ends so the Text has its laid-out size. The background then gets
        // that size plus 40 by 60 padding; for example, a 200x30 text yields a 240x90 background.
        yield return new WaitForEndOfFrame();

        (this.m_bg.transform as RectTransform).sizeDelta = this.Find<RectTransform>("Text").sizeDelta + new Vector2(40, 60);
    }
}
