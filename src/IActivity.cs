// A mini-game window hosted by ActivityWindow: the start buttons, pause panel, OK and close reach it here.
public interface IActivity
{
    void Start(params object[] args);
    void Over();
    void Pause();
    void Resume();
}
