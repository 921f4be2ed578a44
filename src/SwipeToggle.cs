/*
 * Sets a toggle by a horizontal swipe and accepts at most one decision per press.
 */
using UnityEngine;
public class SwipeToggle : MonoBehaviour
{
    public float Sens = 25;
    public UIToggle Toggle;
    public UIPlaySound Sound;
    public bool LeftValue;
    private Vector2 _drag;
    private bool _complete;
    public void Start()
    {
        Sound = GetComponent<UIPlaySound>();
    }
    public void OnPress(bool value)
    {
        if (value)
        {
            _drag.x = 0;
            _drag.y = 0;
            _complete = false;
        }
    }
    public void OnDrag(Vector2 move)
    {
        if (_complete)
            return;
        _drag += move;
        // Net movement right past Sens sets !LeftValue, and left past -Sens sets LeftValue. For
        // example, with Sens 25, drags of +10 and then +20 reach 30 and set !LeftValue. _complete
        // then ignores the rest of the drag.
        if (_drag.x > Sens)
        {
            Toggle.value = !LeftValue;
            _complete = true;
            if (Sound != null)
                Sound.Play();

        }
        if (_drag.x < -Sens)
        {
            Toggle.value = LeftValue;
            _complete = true;
            if (Sound != null)
                Sound.Play();
        }
    }
}
