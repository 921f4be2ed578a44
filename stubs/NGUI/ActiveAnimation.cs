// Stand-in for NGUI's ActiveAnimation: plays an Animation's clip for Animation.clipLength seconds, then runs onFinished.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mTimeLeft;
    private bool mPlaying;

    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        return Play(anim, null, playDirection);
    }

    public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection = Direction.Forward)
    {
        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null)
            aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.mTimeLeft = anim.clipLength;
        aa.mPlaying = true;
        return aa;
    }

    private void Update()
    {
        if (!mPlaying)
            return;
        mTimeLeft -= Time.deltaTime;
        // A little slack so float sums of frame times end on the expected frame.
        if (mTimeLeft > 1e-4f)
            return;
        mPlaying = false;
        EventDelegate.Execute(onFinished);
    }
}
