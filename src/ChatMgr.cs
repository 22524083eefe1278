/*
 * Keeps the in-memory guild chat log as display-ready strings and broadcasts each new line to the
 * UI. Member chat lines show the sender name in brackets, while join, exit, kick, gift and
 * boss-kill notices come from text templates. OnInit sets the size limit from the guild config and
 * creates the list, so it must run before any Add call. OnDestory empties the log.
 */
using Contract.Entity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会聊天信息
/// </summary>
public class ChatMgr : SingletonManager<ChatMgr>
{
    /// <summary>
    /// Read from the ChatMsgMaxCount guild config entry in OnInit.
    /// </summary>
    public int MaxChatNum;
    List<string> unionChatlist;
    public List<string> UnionChatlist
    {
        get { return unionChatlist; }
    }

    public string GetContent(int index)
    {
        // Returns an empty string instead of throwing when the index is past the end.
        if (unionChatlist.Count > index)
        {
            return unionChatlist[index];
        }
        else
        {
            return string.Empty;
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        MaxChatNum = (int)Singleton<UnionConfigBaseManager>.instance.Find("ChatMsgMaxCount", string.Empty, string.Empty, string.Empty).param;
        // Created only once, so running OnInit again keeps the existing history.
        if (unionChatlist == null)
        {
            unionChatlist = new List<string>();
        }
    }

    public void AddUnionChatContent(string name,string content)
    {
        // The sender's bracketed name is coloured 00ff00 and followed by a colon and the text.
        string str = string.Format("{0}:{1}", Util.GetColorString("[" + name + "]", "00ff00"), content);
        unionChatlist.Add(str);
        // Trims after adding. With MaxChatNum 50, adding the 50th line drops the oldest and leaves
        // 49.
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public void AddUnionLExitcontent(string name)
    {
        // Template from the content table, with the member name as {0}. The join, kick and gift
        // notices below build their lines the same way.
        string str = string.Format(Util.GetContent("ExitUnionContent"), name);
        unionChatlist.Add(str);
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public void AddUnionJoinContent(string name)
    {
        string str = string.Format(Util.GetContent("JoinUnionContent"), name);
        unionChatlist.Add(str);
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public void AddUnionKickContent(string name)
    {
        string str = string.Format(Util.GetContent("KickUnionContent"), name);
        unionChatlist.Add(str);
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public void AddUnionGigtContent(string name)
    {
        string str = string.Format(Util.GetContent("GiftUnionContent"), name);
        unionChatlist.Add(str);
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public void AddUnionBossKillContent()
    {
        // This template takes no arguments.
        string str = string.Format(Util.GetContent("KillBossContent"));
        unionChatlist.Add(str);
        if (unionChatlist.Count >= MaxChatNum)
        {
            unionChatlist.RemoveAt(0);
        }
        Singleton<EventManager>.instance.NotifyUIEvent(UIEventType.OnBroadMememberChat, str);
    }

    public override void OnDestory()
    {
        // Clears the history so that a fresh session starts empty.
        unionChatlist.Clear();
        base.OnDestory();
    }
}
