/*
 * Moves a drag bone of a Spine slingshot to follow the pointer while the left mouse button is
 * held. OnShow draws the slingshot mesh one order above the window and attaches a RectTransform to
 * the bone. OnUpdate converts the mouse position into reference-resolution units centred on the
 * screen.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity.Examples;

public class ThrowWindow : SingletonWindow<ThrowWindow>, IActivity
{
    GameObject m_dragPoint;
    RectTransform m_dragPointRt;

    public override string bundle
    {
        get { return "throw"; }
    }

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnShow(params object[] param)
    {
        base.OnShow(param);
        Find<MeshRenderer>("slingshot").sortingOrder = SingletonWindow<ThrowWindow>.instance.SortingOrder + 1;
        m_dragPoint = Find("slingshot/SkeletonUtility-Root/root/D");
        m_dragPointRt = m_dragPoint.AddComponent<RectTransform>();
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (Input.GetMouseButton(0))
        {
            // With RefWidth 1280 on a 640 wide screen the ratio is 2, so mouse x 320 becomes 640 -
            // 640 = 0, the screen centre.
            float wratio = Singleton<PanelManager>.instance.RefWidth / Screen.width;
            float hratio = Singleton<PanelManager>.instance.RefHeight / Screen.height;
            m_dragPointRt.anchoredPosition = new Vector2(Input.mousePosition.x * wratio, Input.mousePosition.y * hratio) - new Vector2(Singleton<PanelManager>.instance.RefWidth / 2, Singleton<PanelManager>.instance.RefHeight / 2);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    #region 实现IActivity接口
    public void Pause()
    {
    }

    public void Resume()
    {
    }

    public void Start(object[] args)
    {
    }

    public void Over()
    {
    }
    #endregion
}
