/*
 * Counts timers down once per frame and once per physics step. Each timer fires a repeat callback
 * at every interval and a finish callback after its last repeat. Start resets a timer and
 * registers it in one of two static lists, which a TimerManager component ticks. A timer leaves
 * its list when its repeats run out, when Stop clears isRunning, or through the Remove methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every TimerManager instance ticks the same lists; with two active instances, each
    /// timer would count down twice per frame.
    /// </summary>
    private static List<Timer> m_timerList = new List<Timer>();
    private static List<FixedUpdateTimer> m_fixedUpdateTimer = new List<FixedUpdateTimer>();

    void Update()
    {
        lock (m_timerList)
        {
            for (int i = 0; i < m_timerList.Count; i++)
            {
                if (m_timerList[i].isPausing == true)
                {
                    continue;
                }

                // A stopped timer is removed on the next tick, without its finish callback.
                if (m_timerList[i].isRunning == true)
                {
                    // Example: with interval 0.5 and deltaTime 0.3, the time goes to 0.2 and then
                    // -0.1, so it fires at 0.6 s and restarts at 0.5. The overshoot is dropped, so
                    // fire times drift later rather than catching up.
                    m_timerList[i].m_curTime -= m_timerList[i].unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (m_timerList[i].m_curTime <= 0)
                    {
                        // A callback may remove timers, which shifts the list, so the timer is
                        // found again after each callback.
                        Timer timer = m_timerList[i];
                        int index = i;
                        if (m_timerList[i].m_callbackAction != null)
                        {
                            // Callbacks run inside the lock, which is reentrant on the same
                            // thread. A callback may therefore start a timer, and that timer is
                            // appended and ticked later in this same pass.
                            m_timerList[i].m_callbackAction();
                            i = m_timerList.IndexOf(timer);
                            if (i < 0)
                            {
                                // Removed by its own callback: the timer that slid into its slot
                                // comes next.
                                i = index - 1;
                                continue;
                            }
                        }

                        // Counts the remaining repeats; a count of 0 or less at Start still fires
                        // once, because the timer only finishes after the first decrement.
                        m_timerList[i].m_curLoopCount--;

                        if (m_timerList[i].m_curLoopCount <= 0)
                        {
                            m_timerList[i].isRunning = false;
                            if (m_timerList[i].m_finishCallBackAction != null)
                            {
                                m_timerList[i].m_finishCallBackAction();
                                i = m_timerList.IndexOf(timer);
                                if (i < 0)
                                {
                                    i = index - 1;
                                    continue;
                                }
                                // Started again by its finish callback: it stays listed.
                                if (timer.isRunning)
                                {
                                    continue;
                                }
                            }
                            // Step the index back after removing, so the element that slid into
                            // slot i is not skipped.
                            m_timerList.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            m_timerList[i].m_curTime = m_timerList[i].m_interval;
                        }

                    }
                }
                else
                {
                    //已经完成循环
                    m_timerList.RemoveAt(i);
                    i--;
                }
            }
        }
    }


    void FixedUpdate()
    {
        lock (m_fixedUpdateTimer)
        {
            for (int i = 0; i < m_fixedUpdateTimer.Count; i++)
            {
                if (m_fixedUpdateTimer[i].isPausing == true)
                {
                    continue;
                }

                if (m_fixedUpdateTimer[i].isRunning == true)
                {
                    m_fixedUpdateTimer[i].m_curTime -= Time.fixedDeltaTime;
                    if (m_fixedUpdateTimer[i].m_curTime <= 0)
                    {
                        FixedUpdateTimer timer = m_fixedUpdateTimer[i];
                        int index = i;
                        if (m_fixedUpdateTimer[i].m_callbackAction != null)
                        {
                            m_fixedUpdateTimer[i].m_callbackAction();
                            i = m_fixedUpdateTimer.IndexOf(timer);
                            if (i < 0)
                            {
                                i = index - 1;
                                continue;
                            }
                        }

                        m_fixedUpdateTimer[i].m_curLoopCount--;

                        if (m_fixedUpdateTimer[i].m_curLoopCount <= 0)
                        {
                            m_fixedUpdateTimer[i].isRunning = false;
                            if (m_fixedUpdateTimer[i].m_finishCallBackAction != null)
                            {
                                m_fixedUpdateTimer[i].m_finishCallBackAction();
                                i = m_fixedUpdateTimer.IndexOf(timer);
                                if (i < 0)
                                {
                                    i = index - 1;
                                    continue;
                                }
                                if (timer.isRunning)
                                {
                                    continue;
                                }
                            }

                            m_fixedUpdateTimer.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            m_fixedUpdateTimer[i].m_curTime = m_fixedUpdateTimer[i].m_interval;
                        }

                    }
                }
                else//已经完成循环
                {
                    m_fixedUpdateTimer.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    #region API
    public static void AddTimer(Timer timer)
    {
        lock (m_timerList)
        {
            // The Contains check keeps a timer in the list only once, so calling Start again
            // restarts it instead of ticking it twice.
            if (!m_timerList.Contains(timer))
            {
                m_timerList.Add(timer);
            }
        }
    }

    /// <summary>
    /// Removes the timer at once, without its finish callback.
    /// </summary>
    public static void RemoveTimer(Timer timer)
    {
        lock (m_timerList)
        {
            if (m_timerList.Contains(timer))
            {
                m_timerList.Remove(timer);
            }
        }

    }

    public static void AddFixedUpdateTimer(FixedUpdateTimer timer)
    {
        lock (m_fixedUpdateTimer)
        {
            if (!m_fixedUpdateTimer.Contains(timer))
            {
                m_fixedUpdateTimer.Add(timer);
            }
        }
    }

    public static void RemoveFixedUpdateTimer(FixedUpdateTimer timer)
    {
        lock (m_fixedUpdateTimer)
        {
            if (m_fixedUpdateTimer.Contains(timer))
            {
                m_fixedUpdateTimer.Remove(timer);
            }

        }

    }
    #endregion API

}

/// <summary>
/// Countdown state shared with TimerManager through public fields; while the timer runs, the
/// manager writes m_curTime, m_curLoopCount and isRunning.
/// </summary>
public class Timer
{
    public bool isRunning;
    public bool isPausing;
    public Action m_callbackAction;
    public Action m_finishCallBackAction;
    public int m_curLoopCount;
    public int m_loopCount;
    /// <summary>
    /// Keeps the loop count given to the constructor, so ResetTimer can restore m_loopCount after
    /// outside changes.
    /// </summary>
    private int loopCount;
    public float m_interval;
    public float m_curTime;
    /// <summary>Counts real time, so the timer runs on while the game is paused (timeScale 0).</summary>
    public bool unscaled;

    public Timer(float interval, int loops, Action callback, Action finishCallbakcFunc = null)
    {
        m_interval = interval;
        m_loopCount = loops;
        loopCount = loops;
        m_callbackAction = callback;
        m_finishCallBackAction = finishCallbakcFunc;
        isRunning = false;
    }

    /// <summary>
    /// Restores the time and loop count but clears isRunning without registering the timer, so a
    /// registered timer is dropped on the next tick; call Start to run it again.
    /// </summary>
    public void ResetTimer()
    {
        m_curTime = m_interval;
        m_loopCount = loopCount;
        isRunning = false;
        isPausing = false;
    }

    public void Start()
    {
        m_curLoopCount = m_loopCount;
        m_curTime = m_interval;
        isRunning = true;
        TimerManager.AddTimer(this);
    }


    /// <summary>
    /// Leaves the timer registered until the next tick, when it is removed without its finish
    /// callback; Resume does not undo this.
    /// </summary>
    public void Stop()
    {
        isRunning = false;
    }

    public void Pause()
    {
        // A paused timer stays registered, with its remaining time frozen until Resume.
        isPausing = true;
    }
    public void Resume()
    {
        isPausing = false;
    }


}

/// <summary>
/// Same state and calls as Timer, but ticked in FixedUpdate and without ResetTimer.
/// </summary>
public class FixedUpdateTimer
{
    public bool isRunning;
    public bool isPausing;
    public Action m_callbackAction;
    public Action m_finishCallBackAction;
    public int m_curLoopCount;
    public int m_loopCount;
    private int loopCount;
    public float m_interval;
    public float m_curTime;

    public FixedUpdateTimer(float interval, int loops, Action callback, Action finishCallbakcFunc = null)
    {
        m_interval = interval;
        m_loopCount = loops;
        loopCount = loops;
        m_callbackAction = callback;
        m_finishCallBackAction = finishCallbakcFunc;
        isRunning = false;
    }

    public void Start()
    {
        m_curLoopCount = m_loopCount;
        m_curTime = m_interval;
        isRunning = true;
        TimerManager.AddFixedUpdateTimer(this);
    }


    public void Stop()
    {
        isRunning = false;
    }

    public void Pause()
    {
        isPausing = true;
    }
    public void Resume()
    {
        isPausing = false;
    }

}
