using UnityEngine;

// Plays a role's preview clip by name on the object it sits on; the clip named last is the one shown.
public class VideoPlayerHelper : MonoBehaviour
{
    public string clipName;
    public bool loop;

    public void Play(string name, bool isLoop)
    {
        clipName = name;
        loop = isLoop;
    }
}
