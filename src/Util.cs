/*
 * Helpers used all over the game: texts from the Language table, logging, the common confirm,
 * reward and long-press tip windows, PlayerPrefs access, small UI effects, and the analytics
 * reports.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Contract.Entity;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Util
{
    /// <summary>
    /// The text of key in the Language table (its chinese column); a key that is not in the table
    /// comes back as itself.
    /// </summary>
    public static string GetContent(string key)
    {
        LanguageBase row = Singleton<LanguageBaseManager>.instance.Find(key);
        if (row == null)
        {
            LogError("Language key {0} is not in the table", key);
            return key;
        }
        return row.chinese;
    }

    /// <summary>
    /// A system named in the SystemLimit table opens once the player has passed story level OpenLevel and owns
    /// RoleCount roles; a system without a row is always open. showTip shows why a closed one is closed.
    /// </summary>
    public static bool CheckSystemIsOpen(string sysName, bool showTip = false)
    {
        for (int i = 0; i < Singleton<SystemLimitBaseManager>.instance.Size; i++)
        {
            SystemLimitBase limit = Singleton<SystemLimitBaseManager>.instance.Get(i);
            if (limit.SystemName == sysName && (SingletonManager<StoryMgr>.instance.GetMaxStoryLevel() < limit.OpenLevel
                || SingletonManager<UserMgr>.instance.HaveRole.Split(',').Length < limit.RoleCount))
            {
                if (showTip)
                {
                    SingletonWindow<FloatTipWindow>.instance.Show(string.Format(GetContent("SystemNotOpen"), limit.OpenLevel, limit.RoleCount));
                }
                return false;
            }
        }
        return true;
    }

    public static void Log(string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void LogError(string format, params object[] args)
    {
        Debug.LogError(Format(format, args));
    }

    public static void LogForNet(string msg)
    {
        Debug.Log("[Net] " + msg);
    }

    public static void LogForSkill(string format, params object[] args)
    {
        Debug.Log("[Skill] " + Format(format, args));
    }

    public static void LogForUnion(string format, params object[] args)
    {
        Debug.Log("[Union] " + Format(format, args));
    }

    public static void LogForMaple(string format, params object[] args)
    {
        Debug.Log("[Maple] " + Format(format, args));
    }

    private static string Format(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    /// <summary>
    /// A message with one OK button; okAction runs when it is pressed.
    /// </summary>
    public static void ShowComfirmWindow(string content, Action okAction = null)
    {
        Singleton<WindowFactory>.instance.CreateWindow<ConfirmWindow>(true).ShowConfirmWindow(2, content, okAction);
    }

    /// <summary>
    /// A question with OK and Cancel buttons, each running its action.
    /// </summary>
    public static void ShowConfirmAndCancleWindow(string content, Action okAction, Action cancleAction = null)
    {
        Singleton<WindowFactory>.instance.CreateWindow<ConfirmWindow>(true).ShowConfirmWindow(1, content, okAction, cancleAction);
    }

    /// <summary>
    /// The reward rows (gold, strength, diamonds that are not 0) under tip, with one OK button.
    /// </summary>
    public static void ShowRewardPanel(GuildGiftEntity reward, string tip)
    {
        Singleton<WindowFactory>.instance.CreateWindow<ConfirmWindow>(true).ShowRewardWindow(reward, tip);
    }

    /// <summary>
    /// A tip at pos that stays while the finger is down.
    /// </summary>
    public void ShowLongPressTip(string text, Vector2 pos)
    {
        Singleton<WindowFactory>.instance.CreateWindow<LongPressTipWindow>(true).ShowLongPressTip(text, pos);
    }

    /// <summary>
    /// Pops a panel in: it grows from half size to full with a bounce.
    /// </summary>
    public static void OutBounceEffect(Transform t)
    {
        t.localScale = Vector3.one * 0.5f;
        t.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBounce);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// The MD5 of the UTF-8 text, as 32 lower-case hex digits.
    /// </summary>
    public static string GetMD5Str(string text)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
        var sb = new StringBuilder();
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Rich text that shows text in the colour given as hex digits ("00ff00").
    /// </summary>
    public static string GetColorString(string text, string color)
    {
        return "<color=#" + color + ">" + text + "</color>";
    }

    public static bool CheckHasAnimation(SkeletonAnimation skeletonAnimation, string animationName)
    {
        return skeletonAnimation.skeleton.Data.FindAnimation(animationName) != null;
    }

    /// <summary>
    /// Lets the player's touches reach the UI again after DisActiveTouch.
    /// </summary>
    public static void ActiveTouch()
    {
        UIEventListener.touchActive = true;
    }

    /// <summary>
    /// Ignores the player's touches on the UI (while a guide clicks for the player).
    /// </summary>
    public static void DisActiveTouch()
    {
        UIEventListener.touchActive = false;
    }

    public static void AnalyzeGoldGain(string reason, int amount)
    {
        TDGAVirtualCurrency.OnReward(amount, reason);
    }

    public static void AnalyzeGoldConsume(string reason, int amount)
    {
        TDGAItem.OnPurchase(reason, 1, amount);
    }

    public static void AnalyzeStrengthGain(string reason, int amount)
    {
        TDGAVirtualCurrency.OnReward(amount, reason);
    }
}
