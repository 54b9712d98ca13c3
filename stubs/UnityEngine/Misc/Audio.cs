// Stand-in for UnityEngine audio (engine not available here): AudioSource plays an AudioClip for the clip's length in
// game time (nothing is heard); clips are editor content, so a blank clip lasts 0 s.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float m_Length;
        internal AudioClip() { }
        public float length { get { return m_Length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        bool m_Playing;
        float m_StartAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        // Playing from the start time until the clip has run its length at this pitch.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null) return false;
                float rate = pitch == 0f ? 0f : System.Math.Abs(pitch);
                return Time.time >= m_StartAt && (rate == 0f || Time.time < m_StartAt + m_Clip.length / rate);
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { m_Playing = true; m_StartAt = Time.time + delay; }
        public void Stop() { m_Playing = false; }
    }
}
