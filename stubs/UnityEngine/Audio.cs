// Stands in for Unity's audio: clips and sources keep their state and play nothing; a play ends after the clip's length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        float m_end = -1;
        public bool isPlaying => m_end >= 0 && (loop || Time.unscaledTime < m_end);
        public void Play() => m_end = clip == null ? -1 : Time.unscaledTime + clip.length;
        public void Stop() => m_end = -1;
    }
}
