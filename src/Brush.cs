/*
 * Records a freehand stroke in a LineRenderer and returns its points in reference-resolution
 * coordinates. GenBrush clones the template under the FeedWindow root and resets the point count.
 * Each Draw appends the current mouse position, projected 40 units in front of the scene camera.
 * ClearBrush converts the points back, destroys the stroke and returns the list, so calls run
 * GenBrush, then Draw repeatedly, then ClearBrush.
 */
using System.Collections.Generic;
using UnityEngine;
using PDollarGestureRecognizer;

public class Brush
{
    GameObject m_brushOrign;

    GameObject m_brush;

    LineRenderer m_brushRenderer;

    int m_posCount;

    public Brush(GameObject go)
    {
        m_brushOrign = go;
    }

    public void GenBrush()
    {
        m_brush = GameObject.Instantiate(m_brushOrign, SingletonWindow<FeedWindow>.instance.m_gameObject.transform, false);
        m_brushRenderer = m_brush.GetComponent<LineRenderer>();
        m_brushRenderer.sortingOrder = SingletonWindow<FeedWindow>.instance.SortingOrder + 2;
        m_brushRenderer.startColor = Color.white;
        m_brushRenderer.endColor = Color.white;
        m_brushRenderer.startWidth = 1f;
        m_brushRenderer.endWidth = 1f;
        m_posCount = 0;
    }

    public void Draw()
    {
        // The count grows by one per call, so each new point fills the last index.
        m_posCount++;
        m_brushRenderer.positionCount = m_posCount;
        m_brushRenderer.SetPosition(m_posCount - 1, Singleton<SceneManager>.instance.Camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 40)));
    }

    public List<Vector3> ClearBrush()
    {
        // Returns null, not an empty list, when no stroke is active, as on a second call after
        // clearing.
        if (m_brushRenderer == null)
        {
            return null;
        }


        // Factors that scale screen pixels to the reference resolution on each axis.
        float wt = Singleton<PanelManager>.instance.RefWidth / Screen.width;
        float ht = Singleton<PanelManager>.instance.RefHeight/ Screen.height;
        List<Vector3> list = new List<Vector3>();
        for (int i = 0; i < m_brushRenderer.positionCount; i++)
        {
            Vector3 target = m_brushRenderer.GetPosition(i);
            Vector3 p = Singleton<SceneManager>.instance.Camera.WorldToScreenPoint(target);
            // Subtracting half the reference size puts the origin at the screen centre. For
            // example, with RefWidth 1280 on a 640-pixel screen, wt is 2, so a screen x of 320
            // becomes 640 - 640 = 0.
            list.Add(new Vector3(p.x * wt, p.y * ht) - new Vector3(Singleton<PanelManager>.instance.RefWidth / 2f, Singleton<PanelManager>.instance.RefHeight / 2f));
        }
        m_posCount = 0;
        GameObject.Destroy(m_brush);
        m_brush = null;
        m_brushRenderer = null;
        return list;
    }
}
