/*
 * Moves the caster along a cubic Bezier curve built from four child points of the skill. OnFire
 * starts a FixedUpdateTimer that, on every fixed step, rebuilds the curve from the points' current
 * world positions, places the caster at the next point and turns it toward that point. The end
 * callback snaps the caster onto endPos and calls OnFinishFire, and Destory stops the timer.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class BezierPathSkill : Skill
{
    private Bezier myBezier;

    [Header("起点")]
    public GameObject StartPos;
    [Header("终点")]
    public GameObject endPos;
    [Header("曲线控制点1")]
    public GameObject ControlPoint1;
    [Header("曲线控制点2")]
    public GameObject ControlPoint2;

    [Header("运动时间")]
    public float Duration;

    int m_step = 0;

    FixedUpdateTimer m_timer;

    public override void OnInit()
    {
        base.OnInit();
    }

    void Start()
    {
    }

    void Update()
    {
        OnUpdate();
    }

    public override void Fire()
    {
        base.Fire();
    }

    public override IEnumerator OnFire()
    {
        if (owner != null)
        {
            // A Duration of 2 gives 200 steps, and t = 1 - m_step / (Duration * 100) then runs
            // 0.005, 0.01 and so on up to 1 on the last step.
            m_step = (int)(Duration * 100);
            m_timer = new FixedUpdateTimer(Time.fixedDeltaTime, m_step, () =>
            {
                if (owner == null)
                {
                    return;
                }
                if(owner.m_trans == null)
                {
                    return;
                }
                myBezier = new Bezier(StartPos.transform.position, ControlPoint1.transform.position, ControlPoint2.transform.position, endPos.transform.position);

                m_step--;
                Vector3 point = myBezier.GetPointAtTime(1 - m_step / (Duration * 100));

                if(owner.ID == 20070)
                {
                    Util.LogForMaple(point.ToString());
                }

                // The caster keeps its own z, so only x and y follow the curve.
                point = new Vector3(point.x, point.y, owner.m_trans.position.z);
                owner.m_trans.LookAt(point);
                // After LookAt, y is set to 180 when the next point lies to the right and to 0
                // otherwise, and the x angle that LookAt produced is carried into z.
                if (point.x > owner.m_trans.position.x)
                {
                    owner.m_trans.localEulerAngles = new Vector3(0, 180, owner.m_trans.localEulerAngles.x);
                }
                else
                {
                    owner.m_trans.localEulerAngles = new Vector3(0, 0, owner.m_trans.localEulerAngles.x);
                }
                owner.m_trans.position = point;
            }, () =>
            {
                if (owner != null && owner.m_trans != null)
                {
                    owner.m_trans.position = endPos.transform.position;
                }
                OnFinishFire();
            });
            m_timer.Start();
        }
        else
        {
            OnFinishFire();
        }
        yield break;
    }

    public override void OnFinishFire()
    {
        base.OnFinishFire();
    }

    public override void ChangeState()
    {
        base.ChangeState();
        StopAllCoroutines();
    }
    public override void Destory()
    {
        if (m_timer != null)
        {
            m_timer.Stop();
        }
        m_timer = null; 
        base.Destory();
    }
}
