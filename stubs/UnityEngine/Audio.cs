// Stand-in for Unity's AudioClip, AudioSource and Animation (UnityEngine): timed by the frame loop, each sound started logged.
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
            if (clip == null)
                return;
            mEndTime = Time.time + clip.length;
            Log(clip, volume);
        }

        public void Stop()
        {
            mEndTime = -1f;
        }

        public void PlayOneShot(AudioClip shot, float volumeScale = 1f)
        {
            if (shot == null)
                return;
            mEndTime = Mathf.Max(mEndTime, Time.time + shot.length);
            Log(shot, volume * volumeScale);
        }

        private void Log(AudioClip sound, float at)
        {
            Debug.Log("Audio: " + sound.name + " at " + at.ToString("0.##") + (mute ? ", muted" : ""));
        }
    }

    public class Animation : Behaviour
    {
        // Every clip played on it lasts this long.
        public float clipLength = 0.3f;
    }
}
