/*
 * Keeps a pool of talk lines and a screen offset for each role, read from
 * CharacterTalkBaseManager, and plays the short hero-then-boss exchange. BegionGCTalk queues the
 * two lines and shows the first. Update then calls NextTalk each time more than a second has
 * passed, and after the last line NextTalk hides both bubbles and runs the callback. m_startTime
 * doubles as the running flag: -1 means no exchange is being timed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TalkManager : Singleton<TalkManager>
{
    enum TalkActor
    {
        Hero,
        Boss,
    }
    /// <summary>
    /// Maps a role id to all its non-empty lines; m_offsets keeps only the first offset seen for
    /// each role.
    /// </summary>
    private Dictionary<int, List<string>> m_roleTalks = new Dictionary<int, List<string>>();
    private Dictionary<int, Vector2> m_offsets = new Dictionary<int, Vector2>();


    private int m_talkIdx;
    private Action m_callback;
    private float m_startTime = -1;

    List<KeyValuePair<TalkActor, string>> m_gcTalk = new List<KeyValuePair<TalkActor, string>>();
    public void Init()
    {
        // Filling only once keeps repeat calls from duplicating lines.
        if (m_roleTalks.Count != 0)
            return;

        int count = Singleton<CharacterTalkBaseManager>.instance.Size;
        for (int i = 0; i < count; ++i)
        {
            var b = Singleton<CharacterTalkBaseManager>.instance.Get(i);
            if (string.IsNullOrEmpty(b.chinese))
                continue;

            if (!m_roleTalks.ContainsKey(b.Role))
            {
                m_roleTalks.Add(b.Role, new List<string>());
            }
            m_roleTalks[b.Role].Add(b.chinese);

            if (!m_offsets.ContainsKey(b.Role))
            {
                m_offsets.Add(b.Role, new Vector2(b.offsetx, b.offsety));

            }
        }
    }

    public string GetTalkContent(int id)
    {
        List<string> content;
        m_roleTalks.TryGetValue(id, out content);
        if (content == null || content.Count == 0)
            return string.Empty;
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can be
        // picked; a role with no lines gives an empty string.
        int index = UnityEngine.Random.Range(0, content.Count);
        return content[index];

    }
    public Vector2 GetTalkOffset(int id)
    {
        Vector2 offset = Vector2.zero;
        // An unknown role leaves offset at Vector2.zero.
        m_offsets.TryGetValue(id, out offset);
        return offset;
    }

    public void BegionGCTalk(Action callback)
    {
        m_gcTalk.Clear();
        var data = Singleton<CharacterTalkBaseManager>.instance.Find(1001, -1, -1, -1);
        m_gcTalk.Add(new KeyValuePair<TalkActor, string>(TalkActor.Hero, data.chinese));

        data = Singleton<CharacterTalkBaseManager>.instance.Find(1002, -1, -1, -1);
        m_gcTalk.Add(new KeyValuePair<TalkActor, string>(TalkActor.Boss, data.chinese));


        m_talkIdx = 0;
        m_callback = callback;
        m_startTime = Time.timeSinceLevelLoad;
        NextTalk();
    }

    public void NextTalk()
    {
        // An index past the end means the callback already ran, so nothing more happens.
        if (m_talkIdx > m_gcTalk.Count || m_callback == null)
        {
            m_startTime = -1;
            return;
        }

        Singleton<SceneManager>.instance.Hero.HideTalk();
        Singleton<SceneManager>.instance.Monster.HideTalk();
        // With two queued lines, index 0 shows the hero and index 1 the boss. Index 2 hides both,
        // runs the callback and moves past the end.
        if (m_talkIdx == m_gcTalk.Count)
        {
            m_callback();
            m_talkIdx++;
            m_startTime = -1;
            return;
        }
        var cur = m_gcTalk[m_talkIdx];
        switch (cur.Key)
        {
            case TalkActor.Hero:
                Singleton<SceneManager>.instance.Hero.Talk(cur.Value);
                break;
            case TalkActor.Boss:
                Singleton<SceneManager>.instance.Monster.Talk(cur.Value);
                break;
            default:
                break;
        }
        ++m_talkIdx;
    }

    public void Update()
    {
        if (m_startTime > 0 && Time.timeSinceLevelLoad - m_startTime > 1f)
        {
            m_startTime = Time.timeSinceLevelLoad;
            NextTalk();
        }
    }

    public void Close()
    {

    }


}
