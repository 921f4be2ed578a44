// Stand-in for NGUI's widgets (UILabel, UISprite, UITexture, UIButton, UIToggle, ...): components that only hold their state.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIBasicSprite : MonoBehaviour
{
    public enum Flip
    {
        Nothing,
        Horizontally,
    }

    public Flip flip = Flip.Nothing;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";

    public void MakePixelPerfect()
    {
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    private bool mValue;
    private bool mStarted;

    // onChange runs only when the value really changes, and not before Start: until then the
    // value is only stored.
    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
                return;
            mValue = value;
            if (mStarted)
                EventDelegate.Execute(onChange);
        }
    }

    public void Start()
    {
        mStarted = true;
    }

    public void OnClick()
    {
        value = !value;
    }
}

public class UIPlaySound : MonoBehaviour
{
    // No audio in the stand-in.
    public void Play()
    {
    }
}

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;
}

public static class Localization
{
    // No translations ship: the key is the text.
    public static string Get(string key)
    {
        return key;
    }
}
