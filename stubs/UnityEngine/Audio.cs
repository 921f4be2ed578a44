// Stand-in for Unity's AudioClip, AudioSource and Animation (UnityEngine): silent, but timed by the frame loop.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float lengthSeconds)
        {
            return new AudioClip { name = name, length = lengthSeconds };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        private float mEndTime = -1f;

        // True until the longest clip started here has run its length.
        public bool isPlaying
        {
            get { return Time.time < mEndTime; }
        }

        public void Play()
        {
            if (clip != null)
                mEndTime = Time.time + clip.length;
        }

        public void Stop()
        {
            mEndTime = -1f;
        }

        public void PlayOneShot(AudioClip shot, float volumeScale = 1f)
        {
            if (shot != null)
                mEndTime = Mathf.Max(mEndTime, Time.time + shot.length);
        }
    }

    public class Animation : Behaviour
    {
        // Every clip played on it lasts this long.
        public float clipLength = 0.3f;
    }
}
