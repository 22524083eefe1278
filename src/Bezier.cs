using UnityEngine;

/// <summary>
/// A cubic Bezier curve from p0 to p3 with control points c1 and c2.
/// </summary>
public class Bezier
{
    private Vector3 m_p0, m_c1, m_c2, m_p3;

    public Bezier(Vector3 p0, Vector3 c1, Vector3 c2, Vector3 p3)
    {
        m_p0 = p0;
        m_c1 = c1;
        m_c2 = c2;
        m_p3 = p3;
    }

    /// <summary>
    /// The point at t in 0..1: p0 at 0, p3 at 1.
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        float u = 1 - t;
        return m_p0 * (u * u * u) + m_c1 * (3 * u * u * t) + m_c2 * (3 * u * t * t) + m_p3 * (t * t * t);
    }
}
