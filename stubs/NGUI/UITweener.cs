// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenRotation): timed by the frame loop.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // 0 at the start, 1 at the end.
    protected float mFactor;
    // 1 forward, -1 reverse, 0 idle until played.
    private int mDirection;
    private float mWait;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.OnUpdate();
        comp.Play(1);
        return comp;
    }

    public void PlayForward()
    {
        Play(1);
    }

    public void PlayReverse()
    {
        Play(-1);
    }

    // Goes on from the current factor in the given direction, after the delay.
    private void Play(int direction)
    {
        mDirection = direction;
        mWait = delay;
        enabled = true;
    }

    protected void Update()
    {
        if (mDirection == 0)
            return;
        float dt = Time.deltaTime;
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f)
                return;
            dt = -mWait;
        }
        mFactor += mDirection * (duration > 0f ? dt / duration : 1f);
        // A little slack so float sums of frame times end on the expected frame.
        bool done = mDirection > 0 ? mFactor >= 1f - 1e-4f : mFactor <= 1e-4f;
        if (done)
            mFactor = mDirection > 0 ? 1f : 0f;
        OnUpdate();
        if (!done)
            return;
        mDirection = 0;
        EventDelegate.Execute(onFinished);
    }

    protected virtual void OnUpdate()
    {
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { return Mathf.Lerp(from, to, mFactor); }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate()
    {
        transform.localScale = Vector3.Lerp(from, to, mFactor);
    }
}

// The stand-in Transform has no rotation, so this tween only keeps time.
public class TweenRotation : UITweener
{
}
