/*
 * Runs one round of swaps over a shared list of three hats. Go chains three one-shot timers
 * (raise, lower, start swapping). Each swap moves two hats and waits for both HatMoveOver events
 * before the next. After the set number of swaps the constructor's callback is invoked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Round
{
    private List<Hat> m_hatList = new List<Hat>();
    private float m_moveDuring;
    private int m_swapCount;
    private int m_moveOverCount;
    private Action m_roundOver;

    private Timer readyRaise;
    private Timer waitToDecline;
    private Timer toSwap;

    public Round(int swapCount, float moveDuring, List<Hat> list, Action callback)
    {
        m_hatList = list;
        m_moveDuring = moveDuring;
        m_swapCount = swapCount;
        m_roundOver = callback;
        EventManager.instance.RegistEvent(UIEventType.HatMoveOver, SearchWindow.instance, StepMoveOver);
    }
    public void Go()
    {

        // All three timers exist before any starts; callbacks read the fields when they fire, so
        // the later-built toSwap is already set.
        readyRaise = new Timer(0.5f, 1, () =>
        {
            waitToDecline.Start();
            RaiseHats();
        });

        waitToDecline = new Timer(Hat.RaisingTime + 0.6f, 1, () =>
        {
            toSwap.Start();
            DeclineHats();
        });

        toSwap = new Timer(Hat.RaisingTime + 0.2f, 1, () =>
        {
            SwapHat();
        });

        // Only the first hat is checked; if hats are up, raising is skipped and they lower after
        // 0.6 s.
        if (m_hatList[0].Raised != true)
        {
            readyRaise.Start();
        }
        else
        {
            waitToDecline = new Timer(0.6f, 1, () =>
            {
                toSwap.Start();
                DeclineHats();
            });
            waitToDecline.Start();
        }
    }

    private void SwapHat()
    {
        int destA = UnityEngine.Random.Range(0, 3);
        int destB = UnityEngine.Random.Range(0, 3);
        while (destB == destA)
        {
            destB = UnityEngine.Random.Range(0, 3);
        }
        float temp = m_moveDuring;
        // Left-Right swaps travel twice as far, so get 20% more time: 0.5 becomes 0.6.
        if (m_hatList[destA].Pos != HatPos.Middle && m_hatList[destB].Pos != HatPos.Middle)
        {
            temp = m_moveDuring * 1.2f;
        }

        HatPos posA = m_hatList[destB].Pos;
        HatPos posB = m_hatList[destA].Pos;
        // destA passes in front, destB behind; both target slots were read before either Move.
        m_hatList[destA].Move(posA, true, temp);
        m_hatList[destB].Move(posB, false, temp);
        // Resetting after the Moves works because their HatMoveOver events only arrive later from
        // timers.
        m_moveOverCount = 0;

    }
    private void RaiseHats()
    {
        for (int i = 0; i < m_hatList.Count; i++)
        {
            m_hatList[i].Up();
        }
    }
    private void DeclineHats()
    {
        for (int i = 0; i < m_hatList.Count; i++)
        {
            m_hatList[i].Down();
        }
    }
    private void StepMoveOver(object[] param)
    {
        m_moveOverCount++;
        if (m_moveOverCount == 2)
        {
            SwapOver();
        }
    }
    public void SwapOver()
    {
        // With swapCount 6, toSwap starts the first swap, this starts five more, and the callback
        // runs after the sixth.
        m_swapCount--;
        if (m_swapCount > 0)
        {
            SwapHat();
        }
        else
        {
            m_roundOver.Invoke();

        }
    }
    public void Pause()
    {
        readyRaise.Pause();
        waitToDecline.Pause();
        toSwap.Pause();
    }
    public void Resume()
    {
        readyRaise.Resume();
        waitToDecline.Resume();
        toSwap.Resume();
    }



}
