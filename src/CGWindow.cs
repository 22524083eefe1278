/*
 * Plays a four-step intro cutscene as Spine animations. Each step has an opening sound, and the
 * first three also have a delayed follow-up sound. OnShow resets the step to -1 and calls
 * NextAnimation, and each click on "Pass" advances one step. When a clip finishes, the skip text
 * appears and pulses by fading in and out without end. After the last clip, the next click hides
 * the content and hands control to MainWindow's guide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine;

public class CGWindow : SingletonWindow<CGWindow>
{
    /// <summary>
    /// These lists are indexed in parallel by step: step i uses m_animName[i] and m_soundPre[i].
    /// Steps 0 to 2 also play m_soundFollow[i] after m_followTime[i] seconds.
    /// </summary>
    private List<string> m_animName = new List<string>() { "1","2","3","4" };
    private List<int>    m_soundPre = new List<int>() { SoundID.CG1_1, SoundID.CG2_1, SoundID.CG3_1, SoundID.CG4_1 };
    private List<int>    m_soundFollow = new List<int>() { SoundID.CG1_2, SoundID.CG2_2, SoundID.CG3_2 };
    private List<float> m_followTime = new List<float>() { 1.6f, 0.6f, 0.1f };

    private Timer m_playFollowTimer;
    private int m_currentPlayID;
    private int m_step;

    private TrackEntry m_track = null;

    public override string bundle
    {
        get
        {
            return "cg";
        }
    }
    public override void OnInit()
    {
        base.OnInit();
    }
    public override void OnShow(params object[] param)
    {
        // Starts at -1 so that the first increment in NextAnimation lands on step 0.
        m_step = -1;
        Find("Pass/Text").SetActive(false);
        NextAnimation();
        Singleton<WindowManager>.instance.CloseWindow(WindowType.MissionWindow);
        base.OnShow(param);
    }

    private void StopPlayingSound()
    {
        for (var i = 0; i < m_soundPre.Count; i++)
        {
            Main.AudioManager.Stop(m_soundPre[i]);
        }
        for (var i = 0; i < m_soundFollow.Count; i++)
        {
            Main.AudioManager.Stop(m_soundFollow[i]);
        }
    }

    public void NextAnimation()
    {
        // Cutting any playing sound and any pending follow-up timer first keeps a fast click from
        // overlapping two steps' audio.
        StopPlayingSound();
        if (m_playFollowTimer != null)
        {
            m_playFollowTimer.Stop();
        }
        m_step += 1;
        if (m_step >= 0 && m_step < m_animName.Count)
        {
            Main.AudioManager.Play(m_soundPre[m_step], false, null);
            // Only steps 0 to 2 have a follow-up sound, matching the three-entry follow lists.
            // Step 3 plays just its opening sound.
            if (m_step < 3)
            {
                m_playFollowTimer = new Timer(m_followTime[m_step], 1, () =>
                {
                    // The lambda reads m_step when the timer fires, not when it is created.
                    // Because the previous timer is stopped before m_step changes, the value still
                    // matches this step.
                    Main.AudioManager.Play(m_soundFollow[m_step], false, null);
                });
                m_playFollowTimer.Start();
            }

            Find("Pass/Text").SetActive(false);
            // Plays on track 1 without looping, so Complete fires once per clip.
            m_track = Find<Spine.Unity.SkeletonAnimation>("Content").state.SetAnimation(1, m_animName[m_step], false);
            m_track.Complete += (TrackEntry a) =>
            {
                Find("Pass/Text").SetActive(true);
                SkipTextFadeIn();
            };
        }
        else
        {
            // Reached on the fifth call, once m_step has passed 3.
            Find("Content").SetActive(false);
            SingletonWindow<MainWindow>.instance.OnGuide(null, null);
        }
    }

    void SkipTextFadeIn()
    {
        // Fades the hint from alpha 0 to 1 over one second. SkipTextFadeOut reverses it, and the
        // two methods call each other on completion to form a loop.
        Find<Text>("Pass/Text").color = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0);
        Find<Text>("Pass/Text").DOColor(new Color(200f / 255f, 200f / 255f, 200f / 255f, 1), 1f).onComplete = SkipTextFadeOut;
    }

    void SkipTextFadeOut()
    {
        Find<Text>("Pass/Text").color = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1);
        Find<Text>("Pass/Text").DOColor(new Color(200f / 255f, 200f / 255f, 200f / 255f, 0), 1f).onComplete = SkipTextFadeIn;
    }

    public override void RegistEvents()
    {
        base.RegistEvents();
        Register(Find("Pass"), true).onClick = OnClickClose;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    public override void OnClose()
    {
        base.OnClose();
    }


    public void OnClickClose(UnityEngine.GameObject go, UnityEngine.EventSystems.PointerEventData data)
    {
        this.NextAnimation();
    }
}
