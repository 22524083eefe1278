using UnityEngine;

/// <summary>
/// Shows the rules panel one sorting step above the settings window and closes when its mask is
/// clicked.
/// </summary>
public class RuleWindow : SingletonWindow<RuleWindow>
{
    public override string bundle
    {
        get
        {
            return "rule";
        }
    }

    public override void OnInit()
    {
        SortingOrder = SingletonWindow<SettingWindow>.instance.SortingOrder + 1;
        base.OnInit();
    }

    public override void RegistEvents()
    {
        Register(Find("mask")).onClick = (GameObject a, UnityEngine.EventSystems.PointerEventData b) => { Close(); };
        base.RegistEvents();
    }
}
