/*
 * Draws a straight branch line between two points, given in reference-resolution coordinates
 * centred on the screen, and records the indices of its endpoints. The constructor clones the
 * FeedWindow branch template. It maps each point back to screen pixels and then to world space 40
 * units from the camera, reversing the conversion in Brush.ClearBrush. GetOtherPoint and
 * GetOtherPointIndex let a caller step from one endpoint to the other.
 */
using System;
using UnityEngine;

public class Pathway : IDisposable
{
    private Vector2 m_apoint;

    private Vector2 m_bpoint;

    LineRenderer m_render;

    GameObject m_go;

    int m_aIdx;

    int m_bIdx;

    public Vector2 A
    {
        get { return m_apoint; }
    }

    public Vector2 B
    {
        get { return m_bpoint; }
    }

    public int WhereIsA
    {
        get { return m_aIdx; }
    }

    public int WhereIsB
    {
        get { return m_bIdx; }
    }
    
    public Pathway(Vector2 start, int startidx, Vector2 end, int endidx)
    {
        m_aIdx = startidx;
        m_bIdx = endidx;
        m_apoint = start;
        m_bpoint = end;
        m_go = GameObject.Instantiate(SingletonWindow<FeedWindow>.instance.Branch);
        m_go.transform.SetParent(SingletonWindow<FeedWindow>.instance.MainRT);
        m_go.transform.localScale = Vector2.one;
        m_go.transform.localPosition = Vector3.zero;
        m_go.transform.localEulerAngles = Vector3.zero;
        m_render = m_go.GetComponent<LineRenderer>();
        m_render.sortingOrder = SingletonWindow<FeedWindow>.instance.SortingOrder + 1;
        m_render.startColor = Color.white;
        m_render.endColor = Color.white;
        m_render.startWidth = 1.5f;
        m_render.endWidth = 1.5f;
        // Exactly two positions: the line is a single straight segment.
        m_render.positionCount = 2;
        float wt = Singleton<PanelManager>.instance.RefWidth / Screen.width;
        float ht = Singleton<PanelManager>.instance.RefHeight / Screen.height;
        // Adds back half the reference size, then divides by the scale. With RefWidth 1280 on a
        // 640-pixel screen, wt is 2, so start.x 0 gives (0 + 640) / 2 = 320 pixels, the screen
        // centre.
        Vector3 sc = new Vector3((start.x + Singleton<PanelManager>.instance.RefWidth / 2f) / wt, (start.y + Singleton<PanelManager>.instance.RefHeight / 2f )/ ht, 40);
        Vector3 ec = new Vector3((end.x + Singleton<PanelManager>.instance.RefWidth / 2f) / wt, (end.y + Singleton<PanelManager>.instance.RefHeight / 2f) / ht, 40);
        m_render.SetPosition(0, Singleton<SceneManager>.instance.Camera.ScreenToWorldPoint(sc));
        m_render.SetPosition(1, Singleton<SceneManager>.instance.Camera.ScreenToWorldPoint(ec));
    }

    public Vector2 GetOtherPoint(Vector2 point)
    {
        // Matching uses Vector2 ==, which Unity treats as approximately equal. A point matching
        // neither end returns Vector2.zero.
        if (point == m_apoint) { return m_bpoint; }
        if (point == m_bpoint) { return m_apoint; }
        return Vector2.zero;
    }

    public int GetOtherPointIndex(Vector2 point)
    {
        // Returns -1 when the point matches neither end. A is checked first, so if both ends are
        // equal, B's index is returned.
        if(point == m_apoint) { return m_bIdx; }
        if(point == m_bpoint) { return m_aIdx; }
        return -1;
    }

    public void Dispose()
    {
        m_render = null;
        GameObject.Destroy(m_go);
        m_go = null;

    }
}
