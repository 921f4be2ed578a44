/*
 * Popup window that fades a text message in through its alpha tween and fades it out after a
 * one-second delay.
 */
using UnityEngine;

public class Notification : BaseWindow
{
    public UILabel Description;
    public TweenAlpha Tweener;

    public static void Show(string text)
    {
        Notification n = UI.ShowWindow<Notification>("Notification", false);
        if (n != null)
        {
            n.Description.text = text;
            n.Tweener.delay = 0.0f;
            n.Tweener.PlayForward();
        }
        
    }

    public void CallShow(string message)
    {
        Show(message);
    }

    public void HideNotification()
    {
        // When the tween has not faded in at all, nothing needs to fade out, so the window closes
        // at once.
        if (Tweener.value == 0)
        {
            Hide();
            return;
        }
        Tweener.delay = 1;
        Tweener.PlayReverse();
    }
}
