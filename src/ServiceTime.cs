/*
 * Estimates server time by adding the client's UTC ticks elapsed since startTime was set to the
 * server value, then subtracting a fixed offset and converting to whole seconds.
 */
using UnityEngine;

/// <summary>
/// 服务器时间
/// </summary>
public class ServiceTime : Singleton<ServiceTime>
{
    private long m_startServiceTime;
    private long m_startClientTime;

    /// <summary>
    /// 服务器 开始时间
    /// </summary>
    public long startTime
    {
        set
        {
            m_startServiceTime = value;
            m_startClientTime = System.DateTime.Now.ToUniversalTime().Ticks;
        }
    }

    /// <summary>
    /// 服务器时间
    /// </summary>
    public int Now
    {
        get
        {
            long nowTick = System.DateTime.Now.ToUniversalTime().Ticks;
            // A tick is 100 ns, so 30 s of client time adds 300,000,000 ticks and raises the
            // result by 30.
            return (int)((m_startServiceTime + nowTick - m_startClientTime - 621355968000000000) / 10000000);
        }
    }

}
