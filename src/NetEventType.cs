/// <summary>
/// Events raised through EventManager.NotifyEvent for the network and the managers behind it.
/// </summary>
public enum NetEventType
{
    Connected,
    OnNotifyGuide,
    OnGetUnionData,
}
